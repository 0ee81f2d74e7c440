/*
 * Builds a flat ribbon of fixed width along a list of points into caller-supplied arrays. Each
 * point yields a right and a left vertex, offset sideways from the up normal. Each point after the
 * first adds two triangles joining its pair to the previous pair. Callers must size vertices and
 * uvs to two per point, and triangles to six per point after the first.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathMeshBuilder {
    public float width = 1f;
    private Vector3 normal = Vector3.up;

public void BuildMeshAlongPath(List<Vector3> points, ref Vector3[] vertices, ref int[] triangles, ref Vector2[] uvs) {
    int vertBufferCounter = 0;
    int triangleBufferCounter = 0;

    float uMin = 0f, uMax = 1f;
    float vMin = 0f, vMax = 1f;
    bool flipUV = false;

    int i0 = 0, i1 = 0, i2 = 0, i3 = 0;
    var forward = new Vector3();
    for (var i = 0; i < points.Count; i++) {
        // The first point gets vMin, the next vMax, and so on, so the texture spans each step and
        // mirrors on the next.
        flipUV = !flipUV;
        // The last point reuses the previous step's direction; with a single point forward stays
        // zero and both vertices sit on the point.
        if (i < points.Count-1) 
            forward = points[i + 1] - points[i];

        // Sideways unit direction perpendicular to both the step and up, scaled to half the width
        // on each side.
        var perpendicularDirection = Vector3.Cross(forward, normal).normalized;
        var sideVector = perpendicularDirection * width * 0.5f;
        var right = points[i] + sideVector;
        var left = points[i] - sideVector;

        // vertex one
        i0 = vertBufferCounter;
        vertices[vertBufferCounter] = right;
        if (flipUV) uvs[vertBufferCounter] = new Vector2(uMin, vMin);
        else        uvs[vertBufferCounter] = new Vector2(uMin, vMax);
        vertBufferCounter++;

        // vertex two
        i1 = vertBufferCounter;
        vertices[vertBufferCounter] = left;
        if (flipUV) uvs[vertBufferCounter] = new Vector2(uMax, vMin);
        else        uvs[vertBufferCounter] = new Vector2(uMax, vMax);
        vertBufferCounter++;

        // triangle
        if (i > 0) {
            triangles[triangleBufferCounter] = i0;
            triangles[triangleBufferCounter + 1] = i3;
            triangles[triangleBufferCounter + 2] = i2;
            triangleBufferCounter += 3;

            triangles[triangleBufferCounter] = i3;
            triangles[triangleBufferCounter + 1] = i0;
            triangles[triangleBufferCounter + 2] = i1;
            triangleBufferCounter += 3;
        }
        // Stores this pair so the next point's triangles can join to it.
        i2 = i0;
        i3 = i1;
    }
}
}
