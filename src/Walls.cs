/*
 * Builds a hollow six-sided wall ring mesh with an optional kinematic collider. Awake adds the
 * tapered and inverse-tapered cylinder builders. Start makes sure a filter exists and, when the
 * wall is visible, a renderer. Render then writes four rings: outer base, outer top, inner top at
 * radius minus thickness, and an inner ring from the inverse builder. The collider gets the
 * finished mesh last.
 */
using UnityEngine;

public class Walls : MonoBehaviour
{
	MeshFilter filter;
	TaperedCylinder builder;
	InverseTaperedCylinder inverseBuilder;
	
	public Material material;
	
	public float radius = 24f;
	public float thickness = .25f;
	public float height = 1f;
	int sides = 6;
	
	public bool hasCollider = true;
	public bool isVisible = true;

	TangentSolver tangentSolver = new TangentSolver();
		
	void Awake()
	{
		builder = gameObject.AddComponent<TaperedCylinder>();
		inverseBuilder = gameObject.AddComponent<InverseTaperedCylinder>();
	}
	
	// Use this for initialization
	void Start ()
	{		
		EnsureRequiredComponentAvailability();
		
		Render();
	  
		if(hasCollider)
		{
			MeshCollider collider =  gameObject.AddComponent<MeshCollider>();
			// Render must run before this so the collider gets the wall mesh; the body is
			// kinematic and gravity-free so physics does not move the wall.
			collider.sharedMesh = filter.mesh;			
			Rigidbody body = gameObject.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
		}
	}
	
	void EnsureRequiredComponentAvailability()
	{
		if(gameObject.GetComponent<MeshFilter>() == null)
		{
			filter = gameObject.AddComponent<MeshFilter>();		
		}
		else
		{
			filter = gameObject.GetComponent<MeshFilter>();
		}
		
		if(gameObject.GetComponent<MeshRenderer>() == null && isVisible)
		{
			gameObject.AddComponent<MeshRenderer>();
			if(material == null)
			{
				// A plain Diffuse material is the fallback when none is assigned.
				material = new Material(Shader.Find("Diffuse"));
			}
			renderer.material = material;
		}
	}
	
	void Render()
	{		
		// Four rings of six vertices give 24 vertices; three faces of six indices per side give 18
		// per side, 108 in all.
		int totalVertCount = sides * 4; 
		int totalTriangleVertCount = sides * 18; 
		
		Vector3 position = new Vector3(0,0,0);
		
		Vector3[] verts = new Vector3[totalVertCount];
		Vector3[] normals = new Vector3[totalVertCount]; // dont really need this
		Vector4[] tangents = new Vector4[totalVertCount];
		int[] triangles = new int[totalTriangleVertCount];
		Vector2[] uv1 = new Vector2[totalVertCount];

		int vertCursor = 0;
		int triangleCursor = 0;
		
		// The base ring shares its triangle cursor with the outer top ring; the cursor only moves
		// after each later ring, six indices per side.
		builder.AddVertsAndTriangleForSegment(Vector3.up, 0, radius, position, ref verts, ref triangles, vertCursor, triangleCursor, sides, true, Vector3.forward);
		for(int j = 0; j < sides; j++)
		{
			uv1[vertCursor + j] = new Vector2(j % 2, 0);
		}
		vertCursor += sides;
		
		position += Vector3.up * height;
		
		builder.AddVertsAndTriangleForSegment(Vector3.up, height, radius, position, ref verts, ref triangles, vertCursor, triangleCursor, sides, false, Vector3.forward);
		for(int j = 0; j < sides; j++)
		{
			uv1[vertCursor + j] = new Vector2(j % 2, 1);
		}
		vertCursor += sides;
		
		triangleCursor += sides * 2 * 3;
		
		builder.AddVertsAndTriangleForSegment(Vector3.up, height, radius - thickness, position, ref verts, ref triangles, vertCursor, triangleCursor, sides, false, Vector3.forward);
		for(int j = 0; j < sides; j++)
		{
			uv1[vertCursor + j] = new Vector2(j % 2, 2);
		}
		vertCursor += sides;
		
		triangleCursor += sides * 2 * 3;
											  
		// Position returns to the base before the inverse builder adds the inner ring.
		position += Vector3.down * height;
		
		inverseBuilder.AddVertsAndTriangleForSegment(Vector3.up, height, radius - thickness, position, ref verts, ref triangles, vertCursor, triangleCursor, sides, false, Vector3.forward);
		for(int j = 0; j < sides; j++)
		{
			uv1[vertCursor + j] = new Vector2(j % 2, 1);
		}
		vertCursor += sides;
		
		triangleCursor += sides * 6;
		
		
		filter.mesh.Clear();				 
		Mesh theMesh = new Mesh();
		theMesh.vertices = verts;
		theMesh.triangles = triangles;
		theMesh.RecalculateNormals();
		theMesh.uv = uv1;
		// Tangents are added last, once vertices, triangles, normals and uv are all on the mesh.
		tangentSolver.AddTangentsForMesh(ref theMesh);
		theMesh.name = "Wall Mesh";
		filter.mesh = theMesh;
	}
}
