/*
 * Builds a tube mesh ring by ring into arrays the caller owns. Each call places segments vertices
 * in a circle of radius around point, perpendicular to normal. Every ring except the first is
 * joined to the block of segments vertices just before it with two triangles per side. Callers
 * allocate both arrays and must keep rings contiguous. One overload derives the circle's
 * orientation from point's offset, and the other receives axisA.
 */
using UnityEngine;

public class TaperedCylinder : MonoBehaviour {
	
	float fullCircle = Mathf.PI*2;
	
	private Vector3 PointOnPlaneClosestToOrigin(Vector3 normal, Vector3 point) 
	{
		// For a unit normal, returns point's component along normal; point minus it is the part
		// lying perpendicular to normal.
		Vector3 proj = normal * Vector3.Dot(normal, point);
		// point - proj is pointOnPlane
		return proj;
	}
	
	public void AddVertsAndTriangleForSegment(Vector3 normal, float length, float radius, Vector3 point, ref Vector3[] verticies, ref int[] triangles, int vertStartIndex, int triangleStartIndex, int segments, bool firstInSeries)
	{
		// Values under three become three; array sizes must allow for that.
		segments = Mathf.Max(3, segments);
		
		Vector3 pointOnPlane = PointOnPlaneClosestToOrigin(normal,point);
		
		
		// When point is parallel to normal, this offset is zero, both axes become zero, and the
		// whole ring collapses onto point.
		Vector3 axisA = (point - pointOnPlane).normalized;
		// axisB completes a right-angle pair with axisA inside the ring's plane.
		Vector3 axisB = Vector3.Cross(normal, axisA).normalized;
		
		for (var i = 0; i < segments; i++)
		{
			// With 4 segments, i = 0..3 gives offsets +axisB, +axisA, -axisB, -axisA, each scaled
			// by radius.
			var xi = Mathf.Sin(fullCircle * i / segments);
			var yi = Mathf.Cos(fullCircle * i / segments);
			
			Vector3 v1 = xi*axisA*radius;
			Vector3 v2 = yi*axisB*radius;
			
			verticies[vertStartIndex + i] = point + v1 + v2;
		}
		
		if (!firstInSeries){ 
			
			// The side loop writes six indices per side, 6*segments in all from
			// triangleStartIndex.
			int t = triangleStartIndex;
						
			for(int i = 0; i < segments; i++){
				int currentVert = vertStartIndex + i;
				int nextVert = currentVert + 1;
				// Same position one ring back; the previous ring must occupy vertStartIndex -
				// segments onward.
				int currentVertLastSegment = currentVert - segments;
				int nextVertLastSegment = currentVertLastSegment + 1;
				
                // Closing side: with segments 4 and vertStartIndex 8, i = 3 gives 11 and 8 on this
                // ring and 7 and 4 on the last.
                if (nextVert == (vertStartIndex + segments)){
                    nextVert = vertStartIndex;
                    nextVertLastSegment = nextVert - segments;
                }
				
				// Two triangles per quad, sharing the diagonal from the previous ring's next
				// vertex to the current vertex.
				triangles[t] = nextVertLastSegment; 
				t++;
				
				triangles[t] = currentVertLastSegment; 
				t++;
				
				triangles[t] = currentVert; 
				t++;
				
				triangles[t] = nextVertLastSegment;
				t++;
								
				triangles[t] = currentVert; 
				t++;
				
				triangles[t] = nextVert; 
				t++;
			}
		}
	}
	
	
	
	/// <summary>
	/// axisA is not normalized here, so its length scales the ring along that axis.
	/// </summary>
	public void AddVertsAndTriangleForSegment(Vector3 normal, float length, float radius, Vector3 point, ref Vector3[] verticies, ref int[] triangles, int vertStartIndex, int triangleStartIndex, int segments, bool firstInSeries, Vector3 axisA)
	{
		segments = Mathf.Max(3, segments);
		
		Vector3 axisB = Vector3.Cross(normal, axisA).normalized;
		
		for (var i = 0; i < segments; i++)
		{
			var xi = Mathf.Sin(fullCircle * i / segments);
			var yi = Mathf.Cos(fullCircle * i / segments);
			
			Vector3 v1 = xi*axisA*radius;
			Vector3 v2 = yi*axisB*radius;
			
			verticies[vertStartIndex + i] = point + v1 + v2;
		}
		
		if (!firstInSeries){ 
			
			int t = triangleStartIndex;
						
			for(int i = 0; i < segments; i++){
				int currentVert = vertStartIndex + i;
				int nextVert = currentVert + 1;
				int currentVertLastSegment = currentVert - segments;
				int nextVertLastSegment = currentVertLastSegment + 1;
				
                if (nextVert == (vertStartIndex + segments)){
                    nextVert = vertStartIndex;
                    nextVertLastSegment = nextVert - segments;
                }
				
				triangles[t] = nextVertLastSegment; 
				t++;
				
				triangles[t] = currentVertLastSegment; 
				t++;
				
				triangles[t] = currentVert; 
				t++;
				
				triangles[t] = nextVertLastSegment;
				t++;
								
				triangles[t] = currentVert; 
				t++;
				
				triangles[t] = nextVert; 
				t++;
			}
		}
	}
}
