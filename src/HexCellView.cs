/*
 * Builds a filled hexagon mesh for a cell once on Start and shows or hides it through Visible,
 * which swaps the filter's mesh between the built mesh and an empty one. The mesh has an outer
 * loop of vertices at radius and an inner loop at radius zero, so the inner loop collapses to the
 * center. The outer loop can be copied into verticies for other code to read.
 */
using UnityEngine;

public class HexCellView : MonoBehaviour {

	protected MeshFilter filter;
	protected TaperedCylinder builder;
	public Material material;
	
	public float radius = 24f;
	public int sides = 6;
	public float height;
	
	public Vector3 targetPosition;
	public Vector3[] verticies;
	public bool assignOwnVerticies;

	public Color defaultColor = Color.clear;

	private bool visible;
	private Mesh mesh;

	// Use this for initialization
	void Awake () {
		// Created in Awake so it already exists right after AddComponent, before Start, when the
		// grid reads and replaces it.
		verticies = new Vector3[sides];
		builder = gameObject.AddComponent<TaperedCylinder>();
	}

	public bool Visible{
		get{
			return visible;
		}
		set{
			// Acts only on a change of state, so the color handler setting the same value every
			// frame does no mesh work.
			if(!visible && value){
				AssignMesh();
			} else if(visible && !value){
				HideMesh();
			}
			
			visible = value;
		}
	}

	void Start () {
		CreateComponents();
		
		Render ();
		
		if(visible){
			AssignMesh();
		}
	}
	
	protected void CreateComponents(){
		filter = gameObject.GetComponent<MeshFilter>();
		if(filter == null){
			filter = gameObject.AddComponent<MeshFilter>();
		}
		if(gameObject.GetComponent<MeshRenderer>() == null){
			gameObject.AddComponent<MeshRenderer>();

			if(material == null){
				material = new Material(Shader.Find("Transparent/Specular"));
			}
			// The default color is clear, so a new cell stays invisible until its color is set.
			material.color = defaultColor;
			renderer.material = material;
			
		}
	}
	
	protected void Render(){
		// Two loops of sides vertices and six index slots per side: 12 and 36 for a hexagon.
		int vertexCount = sides * 2;
		int triangleCount = sides * 6;

		Vector3 cursor = new Vector3(0,0,0);
		
		//allocate data structures
		Vector3[] verticies = new Vector3[vertexCount];
		int[] triangles = new int[triangleCount];
		Vector2[] uvs = new Vector2[vertexCount];
		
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
		
		// The grid turns this off for the cells it creates, and the linked outline fills verticies
		// instead.
		if (assignOwnVerticies) {
			for(int i = 0; i < sides; i++){
				this.verticies [i] = verticies [i];
			}
		}
		
		vertexIndex += sides;
		//gen bottom verts and triangles
		builder.AddVertsAndTriangleForSegment(Vector3.up, 0.0f, 0.0f,  cursor,
		                                      ref verticies, ref triangles, 
		                                      vertexIndex, triangleIndex,
		                                      sides, false, Vector3.forward);
		
		for(int i=0; i<sides;i++){
			uvs[vertexIndex + i] = new Vector2(i % 2, 2);
		}
		
		//create mesh
		mesh = new Mesh();
		mesh.vertices = verticies;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		mesh.RecalculateNormals();
		
	}
	
	private void AssignMesh(){
		// Before Start there is no mesh yet; Start assigns it then.
		if(mesh != null)
			filter.mesh = mesh;
	}
	private void HideMesh(){
		if(filter != null && filter.mesh != null){
			// An empty mesh takes its place, so the mesh built in Render stays whole for showing
			// the view again.
			filter.mesh = new Mesh();
		}
	}
}
