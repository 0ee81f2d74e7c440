/*
 * Builds one mesh of stacked tapered tiers from parallel lists, where tier i uses sides[i],
 * radius[i], heights[i] and directions[i]. Awake adds the cylinder builder so it exists before
 * Start, which makes sure a mesh filter and renderer exist before calling Render. Render lays out
 * each tier as three rings of vertices: a base ring, a ring at the tier's height, and a
 * radius-zero ring at that same height. The next tier then starts on top.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShapeTier : MonoBehaviour {
	
	public List<float> heights;
	public List<int> sides;
	public List<float> radius;
	public List<Vector3> directions;
	
	TaperedCylinder builder;
	MeshFilter filter;
	public Material material;
	
	void Awake()
	{
		builder = gameObject.AddComponent<TaperedCylinder>();
	}
	
	// Use this for initialization
	void Start () 
	{
		if(gameObject.GetComponent<MeshFilter>() == null)
		{
			filter = gameObject.AddComponent<MeshFilter>();
			filter.mesh = new Mesh();
			filter.mesh.Clear();
		}
		else
		{
			filter = gameObject.GetComponent<MeshFilter>();
		}
		
		if(gameObject.GetComponent<MeshRenderer>() == null)
		{
			gameObject.AddComponent<MeshRenderer>();
			renderer.material = material;
		}
		
		Render();
	}
	
	void Render()
	{		
		
		int totalVertCount = 0;
		int totalTriangleVertCount = 0;
		
		foreach(int side in sides)
		{
			// Each tier needs three rings of sides vertices and twelve triangle indices per side,
			// e.g. six sides gives 18 vertices and 72 indices.
			totalVertCount += (side * 3);
			totalTriangleVertCount += side * 4 * 3;
		}
		
		Vector3 position = Vector3.zero;
		
		Vector3[] verts = new Vector3[totalVertCount];
		int[] triangles = new int[totalTriangleVertCount];
		Vector2[] uv1 = new Vector2[totalVertCount];

		int vertCursor = 0;
		int triangleCursor = 0;
		
		for(int i = 0; i < sides.Count; i++)
		{		
			// The base ring shares its triangle cursor with the next ring; the cursor only moves
			// after the second and third rings, six indices per side each.
			builder.AddVertsAndTriangleForSegment(Vector3.up, 0, radius[i], position, ref verts, ref triangles, vertCursor, triangleCursor, sides[i], true, directions[i].normalized);
			for(int j = 0; j < sides[i]; j++)
			{
				uv1[vertCursor + j] = new Vector2(j % 2, 0);
			}
			vertCursor += sides[i];
			
			position += Vector3.up * heights[i];
			
			builder.AddVertsAndTriangleForSegment(Vector3.up, heights[i], radius[i], position, ref verts, ref triangles, vertCursor, triangleCursor, sides[i], false, Vector3.forward);
			for(int j = 0; j < sides[i]; j++)
			{
				uv1[vertCursor + j] = new Vector2(j % 2, 1);
			}
			vertCursor += sides[i];
			
			triangleCursor += sides[i] * 2 * 3;
			
			builder.AddVertsAndTriangleForSegment(Vector3.up, heights[i], 0, position, ref verts, ref triangles, vertCursor, triangleCursor, sides[i], false, Vector3.forward);
			for(int j = 0; j < sides[i]; j++)
			{
				uv1[vertCursor + j] = new Vector2(j % 2, 2);
			}
			vertCursor += sides[i];
			
			triangleCursor += sides[i] * 2 * 3;
		}
		
		Mesh theMesh = new Mesh();
		theMesh.vertices = verts;
		theMesh.triangles = triangles;
		theMesh.uv = uv1;
		theMesh.RecalculateNormals();
		
		filter.mesh.Clear();
		filter.mesh = theMesh;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
