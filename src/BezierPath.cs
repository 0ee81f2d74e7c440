/*
 * Turns a list of control points into a dense list of sampled positions; the class is itself the
 * list and its constructors fill it. The three-argument constructor draws a straight first span,
 * then quadratic curves whose control point extends the incoming direction by controlWeight. The
 * two-argument constructor is straight for evenly spaced runs and for a final pair, and bends
 * through a middle point otherwise, carrying each span's end sample into the next span. Each curve
 * class evaluates a position for a parameter t from 0 to 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class BezierPath : List<Vector3> {
    private Vector3 currentPoint;
    private List<Vector3> points;

    public BezierPath(List<Vector3> points, int segmentsBetweenPoints, float controlWeight) {
        if (points.Count > 0) {
            for (var i = 0; i < points.Count - 1; i++) {
                var p0 = points[i];
                var p1 = points[i + 1];

                Curve curve;
                if (i == 0) {
                    curve = new LinearCurve(p0, p1);
                } else {
                    // Extends the previous step past p0: with points (0,0,0), (1,0,0), (2,1,0) and
                    // weight 0.5, at i = 1 the control point is (1,0,0) + (1,0,0)*0.5 = (1.5,0,0).
                    var controlPoint = p0 + (p0 - points[i - 1]) * controlWeight;
                    curve = new BezierCurve(p0, p1, controlPoint);
                }

                // t stays below 1, so each span leaves its end to the next span's first sample;
                // with 4 segments t is 0, 0.25, 0.5 and 0.75.
                for (float j = 0; j < segmentsBetweenPoints; j++) 
                    Add(curve.FindPoint(j/segmentsBetweenPoints));
            }

            // Adds the last input point itself, since no span sampled t = 1. An empty list gives
            // an empty path, and a single point gives just that point.
            Add(points[points.Count - 1]);
        }
    }

    public BezierPath(List<Vector3> points, int segmentsBetweenPoints) {
        if (points.Count > 0) {
            // Kept only so SameOffset can read neighbors by index.
            this.points = points;
            currentPoint = points[0];

            for (var i = 0; i < points.Count - 1; i++) {
                int nextIndex = i + 1;
                int segmentCount = 1;
                int samples = segmentsBetweenPoints;

                Curve curve;
                if (nextIndex == points.Count - 1) {
                    curve = new LinearCurve(currentPoint, points[nextIndex]);
                } else {
                    int nextNextIndex = nextIndex + 1;
                    if (nextNextIndex == points.Count - 1) {
                        // With exactly three points left, one quadratic curve runs to the final
                        // point, using the middle point as control.
                        curve = new BezierCurve(currentPoint, points[nextNextIndex], points[nextIndex]);
                        // The curve spans two segments, so it takes twice the samples, 0 to 1.
                        segmentCount = 2;
                        samples *= 2;

                        // Skips the middle point, which this curve has already used.
                        i++;
                    } else if (SameOffset(i, nextIndex, nextNextIndex)) {
                        curve = new LinearCurve(currentPoint, points[nextIndex]);
                    } else {
                        // Spans two input steps, but samples stays at segmentsBetweenPoints while
                        // the divisor doubles, so t ends at 0.5. That midpoint becomes
                        // currentPoint, and the loop goes on from the next index without skipping.
                        curve = new BezierCurve(currentPoint, points[nextNextIndex], points[nextIndex]);
                        segmentCount = 2;
                    }    
                }

                // The final sample is not added but kept as the start of the next span, so the
                // path runs on without a gap. The end of the last span is added after the loop.
                for (float sampleIndex = 0; sampleIndex <= samples; sampleIndex++) {
                    // With 4 segments on the final two-step curve, samples is 8 and the divisor is
                    // 8, so t goes 0, 0.125 … 1.
                    var newPoint = curve.FindPoint(sampleIndex/(segmentsBetweenPoints*segmentCount));
                    if (sampleIndex < samples) 
                        Add(newPoint);
                    else
                        currentPoint = newPoint;
                }
            }

            Add(currentPoint);
        }
    }

    private bool SameOffset(int i, int j, int k) {
        // Exact vector equality: true for (0,0,0), (1,0,0), (2,0,0), but false if a step differs
        // even slightly.
        return Vector3.Equals(points[k] - points[j], points[j] - points[i]);
    }
}

class LinearCurve : Curve
{
    private Vector3 p0;
    private Vector3 p1;

    public LinearCurve(Vector3 startingPoint, Vector3 endPoint) {
        p0 = startingPoint;
        p1 = endPoint;
    }

    public Vector3 FindPoint(float t) {
        // t = 0 gives p0, t = 1 gives p1, and t = 0.5 gives the midpoint.
        return p0 + t*(p1 - p0);
    }
}

class BezierCurve : Curve
{
    private Vector3 p0;
    private Vector3 p1;
    private Vector3 p2;

    public BezierCurve(Vector3 startingPoint, Vector3 endPoint, Vector3 controlPoint) {
        p0 = startingPoint;
        p1 = controlPoint;
        p2 = endPoint;
    }

    public Vector3 FindPoint(float t) {
        float inverseT = 1 - t;

        // Quadratic Bezier with the control point stored as p1, so the curve touches start and end
        // but only bends toward the control point; at t = 0.5 it is 0.25*p0 + 0.5*p1 + 0.25*p2.
        return inverseT * inverseT * p0 + 2f * inverseT * t * p1 + t * t * p2;
    }
}

class CubicBezierCurve : Curve
{
    private Vector3 p0;
    private Vector3 p1;
    private Vector3 p2;
    private Vector3 p3;

    public CubicBezierCurve(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3) {
        this.p0 = p0;
        this.p1 = p1;
        this.p2 = p2;
        this.p3 = p3;
    }

    public Vector3 FindPoint(float t) {
        float inverseT = 1 - t;

        // Cubic Bernstein weights, which sum to 1 for every t.
        return Mathf.Pow(inverseT, 3)*p0 +
               3f * inverseT * inverseT * t * p1 +
               3f * inverseT * t * t * p2 +
               t * t * t * p3;
    }
}
