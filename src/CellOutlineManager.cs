/*
 * Merges the outlines of many hex cells into one mesh on this object. On Start it makes sure a
 * mesh filter and renderer exist and sizes shared arrays from the vertex and triangle counts of
 * all outlines. It then lets each outline write its part at running offsets, and finally raises
 * RenderComplete so listeners can act on the finished outlines.
 */
using UnityEngine;
using System.Collections.Generic;

public class CellOutlineManager : MonoBehaviour {

	int sides = 6;
	int numCells;

	public List<HexCellOutlineView> outlines;

	int vertexCount, triangleCount;

	Vector3[] verticies; 
	int[] triangles;
	Vector2[] uvs;

	MeshFilter filter;
	
	public delegate void CellOutlineManagerStatus(CellOutlineManager cellOutlineManager, System.EventArgs e);
	public CellOutlineManagerStatus RenderComplete;

	public Material material;

	// Use this for initialization
	void Start () {
		OutlineCreateComponents();
		Render ();
		if(RenderComplete != null)
			RenderComplete(this, null);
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
				material.color = Color.black;
			}
			// The material is set only when the renderer is added here; an existing renderer keeps
			// its own.
			renderer.material = material;
			
		}
	}

	private void Render(){

		vertexCount = 0;
		triangleCount = 0;

		//count verts and triangles for all submeshes
		foreach(HexCellOutlineView outline in outlines){
			vertexCount += outline.VertexCount;
			triangleCount += outline.TriangleCount;
		}

		//allocate data structures
		Vector3[] verticies = new Vector3[vertexCount];
		int[] triangles = new int[triangleCount];
		Vector2[] uvs = new Vector2[vertexCount];

		int vertexIndex = 0;
		int	triangleIndex = 0;

		//render all submeshes into data structures
		foreach(HexCellOutlineView outline in outlines){
			// Each outline advances vertexIndex and triangleIndex by reference, so the next
			// outline writes after it. The totals counted above must match what each outline
			// writes.
			outline.RenderAsSubmesh(outline.targetPosition, ref verticies, ref triangles, 
			                               ref uvs, ref vertexIndex, ref triangleIndex);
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
