/*
 * Builds a hexagonal ring outline for a cell, with an outer loop of vertices at radius and an
 * inner loop at radius minus thickness. It can render itself into its own mesh on Start, or write
 * into shared arrays for a combined mesh through RenderAsSubmesh. When linked to a cell view, it
 * copies its outer loop into that view's vertex array, which the grid later reads to find its
 * bounds.
 */
using UnityEngine;

public class HexCellOutlineView : HexCellView {
	
	public HexCellView view;
	public bool renderImmediately;
	public Vector3 targetPosition; 
	public float thickness = 0.5f;

	public bool overrideViewVerticies = true;

	// Use this for initialization
	void Start () {
		OutlineCreateComponents();

		if(renderImmediately)
			OutlineRender();
	}

	/// <summary>
	/// Two loops of sides vertices each, 12 for a hexagon.
	/// </summary>
	public int VertexCount {
		get {
			return sides * 2;
		}
	}

    /// <summary>
    /// Six index slots per side, 36 for a hexagon; RenderAsSubmesh advances triangleIndex by this
    /// same amount.
    /// </summary>
    public int TriangleCount { 
		get{ 
			return sides * 6;
		} 
	}


	private void OutlineCreateComponents(){
		filter = gameObject.GetComponent<MeshFilter>();
		if(filter == null){
			filter = gameObject.AddComponent<MeshFilter>();
		}
		if(gameObject.GetComponent<MeshRenderer>() == null){
			gameObject.AddComponent<MeshRenderer>();
			
			if(material == null){
				material = new Material(Shader.Find("Diffuse"));
			}
			// The color is forced to black even when a material was assigned, unlike
			// CellOutlineManager, which only tints a material it creates itself.
			material.color = Color.black;
			renderer.material = material;
			
		}
	}

	/// <summary>
	/// Writes this outline at the current offsets, with cursor as its center, and advances both
	/// offsets for the next outline. Callers must leave room for VertexCount and TriangleCount more
	/// entries in the arrays.
	/// </summary>
	public void RenderAsSubmesh(Vector3 cursor, ref Vector3[] verticies, ref int[] triangles, 
	                            ref Vector2[] uvs, ref int vertexIndex, ref int triangleIndex){

		                            
		//gen top verts and triangles
		builder.AddVertsAndTriangleForSegment(Vector3.up, 0.0f, radius, 		cursor,
		                                      ref verticies, ref triangles, 
		                                      vertexIndex, triangleIndex, 
		                                      sides, true, Vector3.forward);

		for(int i=0; i<sides;i++){
			// U alternates 0, 1, 0, 1 around the loop; V is 0 here and 2 on the inner loop.
			uvs[vertexIndex + i] = new Vector2(i % 2, 0);
		}

		if(overrideViewVerticies && view != null)
			for(int i = 0; i < sides; i++){
				// Reads the outer loop from this outline's own slice of the shared array, not from
				// index 0.
				view.verticies[i] = verticies[vertexIndex + i];
			}

		vertexIndex += sides;
		//gen bottom verts and triangles
		builder.AddVertsAndTriangleForSegment(Vector3.up, 0.0f, radius - thickness,  cursor,
		                                      ref verticies, ref triangles, 
		                                      vertexIndex, triangleIndex,
		                                      sides, false, Vector3.forward);
		 
		for(int i=0; i<sides;i++){
			uvs[vertexIndex + i] = new Vector2(i % 2, 2);
		}

		vertexIndex += sides;
		 
		triangleIndex += 6 * sides;
	}


	private void OutlineRender(){

		
		//allocate data structures
		Vector3[] verticies = new Vector3[VertexCount];
		int[] triangles = new int[TriangleCount];
		Vector2[] uvs = new Vector2[VertexCount];

		Vector3 cursor = new Vector3(0,0,0);
		
		int vertexIndex = 0;
		int	triangleIndex = 0;

		//gen top verts and triangles
		builder.AddVertsAndTriangleForSegment(Vector3.up, 0.0f, radius, 		cursor,
		                                      ref verticies, ref triangles, 
		                                      vertexIndex, triangleIndex, 
		                                      sides, true, Vector3.forward);

		for(int i=0; i<sides;i++){
			uvs[vertexIndex + i] = new Vector2(i % 2, 0);
		}

		if(overrideViewVerticies && view != null)
			for(int i = 0; i < sides; i++){
				// Here the copy starts at index 0, because this mesh holds only this outline,
				// centered on the local origin.
				view.verticies[i] = verticies[i];
			}

		vertexIndex += sides;
		//gen bottom verts and triangles
		builder.AddVertsAndTriangleForSegment(Vector3.up, 0.0f, radius - thickness,  cursor,
		                                      ref verticies, ref triangles, 
		                                      vertexIndex, triangleIndex,
		                                      sides, false, Vector3.forward);
		 
		for(int i=0; i<sides;i++){
			uvs[vertexIndex + i] = new Vector2(i % 2, 2);
		}

		//create mesh
		Mesh mesh = new Mesh();
		mesh.vertices = verticies;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		mesh.RecalculateNormals();

		//pass mesh to views
		filter.mesh = mesh;
	}


}
