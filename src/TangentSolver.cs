/*
 * Computes per-vertex tangents from a mesh's positions, normals, UVs and triangles, and writes
 * them back to the mesh. Each triangle's UV directions are summed onto its three vertices. Each
 * sum is then made perpendicular to the normal and given a handedness sign in w. The mesh needs
 * normals and UVs for every vertex.
 */
using UnityEngine;

public class TangentSolver {
	
	public void AddTangentsForMesh(ref Mesh theMesh){
		int vertexCount = theMesh.vertexCount;
		Vector3[] vertices = theMesh.vertices;
		Vector3[] normals = theMesh.normals;
		Vector2[] texcoord = theMesh.uv;
		int[] triangles = theMesh.triangles;
		int triangleCount = triangles.Length/3;
		
		Vector4[] tangents = new Vector4[vertexCount];
		Vector3[] tan1 = new Vector3[vertexCount];
		Vector3[] tan2 = new Vector3[vertexCount];
		int tri = 0;
		for (int i = 0; i < triangleCount; i++){
			int i1 = triangles[tri];
			int i2 = triangles[tri+1];
			int i3 = triangles[tri+2];
			
			Vector3 v1 = vertices[i1];
			Vector3 v2 = vertices[i2];
			Vector3 v3 = vertices[i3];
			
			Vector2 w1 = texcoord[i1];
			Vector2 w2 = texcoord[i2];
			Vector2 w3 = texcoord[i3];
			
			float x1 = v2.x - v1.x;
			float x2 = v3.x - v1.x;
			float y1 = v2.y - v1.y;
			float y2 = v3.y - v1.y;
			float z1 = v2.z - v1.z;
			float z2 = v3.z - v1.z;
			
			float s1 = w2.x - w1.x;
			float s2 = w3.x - w1.x;
			float t1 = w2.y - w1.y;
			float t2 = w3.y - w1.y;
			
			// Inverse of the UV determinant; a triangle with zero UV area divides by zero and
			// gives infinite or NaN directions.
			float r = 1.0f / (s1 * t2- s2 * t1);
			// sdir is the direction of increasing u and tdir of increasing v across the triangle,
			// solved from its edge vectors and UV differences.
			Vector3 sdir = new Vector3((t2 * x1 - t1 * x2)*r, (t2 * y1- t1 * y2)*r, (t2 *z1 - t1 *z2)*r);
			Vector3 tdir = new Vector3((s1 * x2 - s2 * x1)*r, (s1 * y2 - s2 *y1)*r, (s1*z2 - s2 *z1)*r);
			
			// Accumulates per vertex, so shared vertices blend the directions of every triangle
			// touching them.
			tan1[i1] += sdir;
			tan1[i2] += sdir;
			tan1[i3] += sdir;
			
			tan2[i1] += tdir;
			tan2[i2] += tdir;
			tan2[i3] += tdir;
		
			tri +=3;
		}
		
		for (int j = 0; j < vertexCount; j++){
			// Gram-Schmidt orthogonalize
            Vector3 n = normals[j];
            Vector3 t = tan1[j];
			
			// Normalizes n and makes t unit length and perpendicular to it.
			Vector3.OrthoNormalize(ref n, ref t);
	 
	        // xyz takes the orthonormal tangent; w below is -1 when normal × tangent opposes the
	        // summed v direction, marking mirrored UVs.
	        tangents[j].x = t.x;
		    tangents[j].y = t.y;
		    tangents[j].z = t.z;
	         // Calculate handedness
             if (Vector3.Dot(Vector3.Cross(n, t), tan2[j]) < 0.0f)
                tangents[j].w = -1;
            else
                tangents[j].w = 1;

            
		}
		theMesh.tangents = tangents;
	}
}
