/*
 * Builds an enemy ship mesh from rings of radii. The forward section is made of tapered segments
 * at z = 0, 1, 2 and so on, and the back section of inverse tapered segments stepping back from
 * the forward end. Awake adds both builder components, and Start makes sure a MeshFilter and a
 * MeshRenderer exist. Render then fills shared vertex and triangle arrays and assigns the result
 * as the mesh.
 */
using UnityEngine;

public class EnemyShipView : MonoBehaviour {
	
	public Material material;
	/// <summary>
	/// Number of vertices in each ring.
	/// </summary>
	public int sides = 15;
	
	private TaperedCylinder builder;
	private InverseTaperedCylinder backBuilder;
	
	public float[] forwardRadius;
	public float[] backRadius;
	
	private MeshFilter filter;
	
	void Awake () {
		backBuilder = gameObject.AddComponent<InverseTaperedCylinder>();
		builder = gameObject.AddComponent<TaperedCylinder>();
	}
	
	// Use this for initialization
	void Start () {
		filter = gameObject.GetComponent<MeshFilter>();
		if (filter == null) {
			filter = gameObject.AddComponent<MeshFilter>();
			// A fresh mesh is created only when the filter is added here.
			filter.mesh = new Mesh();
			filter.mesh.Clear();
		}
		if (gameObject.GetComponent<MeshRenderer>() == null) {
			gameObject.AddComponent<MeshRenderer>();
			// The material is assigned only when the renderer is added here; an existing renderer
			// keeps its own material.
			renderer.material = material;
		}
		Render();
	}
	
	private void Render () {
		//Going to create 1 cone and (forward radii - 1) cylinders for the forward section
		int numberOfVerts = sides * forwardRadius.Length;
		//back vertices
		numberOfVerts += sides * backRadius.Length;
		// Six indices per vertex gives room for two triangles per quad between rings.
		int numberOfTrianglePoints = numberOfVerts * 6;
		Vector3[] verts = new Vector3[numberOfVerts];
		Vector2[] uvs = new Vector2[numberOfVerts];
		int[] tTriangles = new int[numberOfTrianglePoints];
		
		//Forward section
		int vertCounter = 0,
			triangleCounter = 0;
		builder.AddVertsAndTriangleForSegment(
				Vector3.forward,
				0, 
				forwardRadius[0], 
				new Vector3(0, 0, 0),
				ref verts,
				ref tTriangles,
				vertCounter,
				triangleCounter,
				sides,
				true,
				Vector3.up
			);
		vertCounter += sides;
		for (int i = 1; i < forwardRadius.Length; i++) {
			builder.AddVertsAndTriangleForSegment(
				Vector3.forward,
				0, 
				forwardRadius[i], 
				new Vector3(0, 0, i),
				ref verts,
				ref tTriangles,
				vertCounter,
				triangleCounter,
				sides,
				false,
				Vector3.up
			);
			vertCounter += sides;
			triangleCounter += sides * 6;
		}
		for (int i = 0; i < backRadius.Length; i++) {
			backBuilder.AddVertsAndTriangleForSegment(
				Vector3.forward,
				0, 
				backRadius[i], 
				new Vector3(0, 0, -1 + forwardRadius.Length - i),
				ref verts,
				ref tTriangles,
				vertCounter,
				triangleCounter,
				sides,
				false,
				Vector3.up
			);
			vertCounter += sides;
			triangleCounter += sides * 6;
		}

		//Set values
		Mesh mesh = new Mesh();
		mesh.vertices = verts;
		mesh.triangles = tTriangles;
		mesh.uv = uvs;
		// Normals are recalculated after the triangles are set, because they depend on the
		// triangles.
		mesh.RecalculateNormals();
		filter.mesh.Clear();
		filter.mesh = mesh;
	}
}
