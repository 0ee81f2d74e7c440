/*
 * Builds each procedural mesh component on a fresh object, steps so it can generate, then reads
 * the result through the MeshFilter, InteractiveCloth or SkinnedMeshRenderer left on the object.
 * The checks are structural: vertex and index counts, unit normals and tangents, a closed surface,
 * apex positions, bone weights and bind poses. They also check the components a generator adds,
 * such as a collider, a kinematic body or an animation. HexCellView, HexCellOutlineView and
 * RangeSphere are toggled to show that hiding empties the mesh and showing brings the same
 * geometry back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProceduralMeshTests
{
	static Mesh MeshOf(GameObject go)
	{
		return go.GetComponent<MeshFilter>().mesh;
	}

	[Fact]
	public void WallRingHasThreeBandsWithUnitNormalsTangentsAndAKinematicCollider()
	{
		Engine.Reset();
		GameObject go = new GameObject("Wall");
		go.AddComponent<Walls>();
		Engine.Step();

		Mesh mesh = MeshOf(go);
		Assert.Equal(24, mesh.vertexCount);
		// 108 indices make 36 triangles over the 24 vertices.
		Assert.Equal(108, mesh.triangles.Length);
		Assert.All(mesh.normals, n => Assert.Equal(1f, n.magnitude, 3));
		// Tangents are Vector4 with handedness in w, so only xyz is checked for unit length.
		Assert.All(mesh.tangents, t => Assert.Equal(1f, new Vector3(t.x, t.y, t.z).magnitude, 3));
		// The collider must hold the very mesh object the filter holds.
		Assert.Same(mesh, go.GetComponent<MeshCollider>().sharedMesh);
		Assert.True(go.GetComponent<Rigidbody>().isKinematic);
	}

	[Fact]
	public void TierStackHasThreeRingsATierEndingInAPoint()
	{
		Engine.Reset();
		GameObject go = new GameObject("Tower");
		go.transform.position = new Vector3(5, 0, 2);
		ShapeTier tier = go.AddComponent<ShapeTier>();
		// The four lists run in parallel, one entry per tier. Tier 0 has height 1, 6 sides and
		// radius 1; tier 1 has height 2, 8 sides and radius 0.5; both face forward.
		tier.heights = new List<float> { 1f, 2f };
		tier.sides = new List<int> { 6, 8 };
		tier.radius = new List<float> { 1f, .5f };
		tier.directions = new List<Vector3> { Vector3.forward, Vector3.forward };
		Engine.Step();

		Mesh mesh = MeshOf(go);
		// 42 vertices and 168 indices, which is 56 triangles, for the two tiers.
		Assert.Equal(42, mesh.vertexCount);
		Assert.Equal(168, mesh.triangles.Length);
		// The last 8 vertices, from index 34 on, all sit at the apex (0, 3, 0). That is heights 1
		// + 2 stacked in local space, so the object's position (5, 0, 2) does not show up.
		Assert.All(mesh.vertices.Skip(34), v => Assert.Equal(new Vector3(0, 3, 0), v));
	}

	[Fact]
	public void HexCellViewAndRangeSphereShowTheirMeshOnlyWhileVisible()
	{
		Engine.Reset();
		HexCellView view = new GameObject("Cell").AddComponent<HexCellView>();
		view.Visible = true;
		// A view and an outline manager on objects that already carry a MeshFilter draw through it.
		GameObject carried = new GameObject("Carried"), merged = new GameObject("Merged");
		carried.AddComponent<MeshFilter>();
		carried.AddComponent<HexCellView>().Visible = true;
		merged.AddComponent<MeshFilter>();
		GameObject ringed = new GameObject("Ringed");
		ringed.AddComponent<MeshFilter>();
		ringed.AddComponent<HexCellOutlineView>().renderImmediately = true;
		merged.AddComponent<CellOutlineManager>().outlines = new List<HexCellOutlineView> { new GameObject("Ring").AddComponent<HexCellOutlineView>() };
		GameObject range = new GameObject("Range");
		// The range object starts with a 3-vertex mesh. After the first step it reads 0 vertices
		// while hidden, and each show must bring those 3 back.
		range.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new Vector3[3] };
		RangeSphere sphere = range.AddComponent<RangeSphere>();
		Engine.Step();

		Assert.Equal(12, MeshOf(view.gameObject).vertexCount);
		view.Visible = false;
		// Hiding empties the mesh at once, with no step in between, and showing restores the same
		// 12 vertices.
		Assert.Equal(0, MeshOf(view.gameObject).vertexCount);
		view.Visible = true;
		Assert.Equal(12, MeshOf(view.gameObject).vertexCount);
		Assert.Equal(12, MeshOf(carried).vertexCount);
		Assert.Equal(12, MeshOf(merged).vertexCount);
		Assert.Equal(12, MeshOf(ringed).vertexCount);
		Assert.Equal(0, MeshOf(range).vertexCount);
		// Two rounds check that hiding keeps what showing needs, so the geometry survives repeated
		// toggles.
		for (int i = 0; i < 2; i++)
		{
			sphere.Visible = true;
			Assert.Equal(3, MeshOf(range).vertexCount);
			sphere.Visible = false;
			Assert.Equal(0, MeshOf(range).vertexCount);
		}
	}

	[Fact]
	public void GoeySphereIsAClosedShapeWhoseClothPressureSwingsAndPauses()
	{
		Engine.Reset();
		GameObject go = new GameObject("Blob");
		ProceduralGoeySphere sphere = go.AddComponent<ProceduralGoeySphere>();
		sphere.rings = 3;
		sphere.verticiesPerRing = 8;
		sphere.height = 2;
		sphere.width = 1;
		sphere.transitionSpeed = 5;
		// After ten steps the pressure is expected inside minPressure..maxPressure and away from
		// 0.9, so it has moved.
		Engine.Step(10);

		InteractiveCloth cloth = go.GetComponent<InteractiveCloth>();
		Assert.Equal(26, cloth.mesh.vertexCount);
		// Every edge of a closed shape is shared by exactly two triangles.
		var edges = new Dictionary<long, int>();
		int[] t = cloth.mesh.triangles;
		for (int i = 0; i < t.Length; i += 3)
		{
			// Triangles with a repeated index are skipped, since they add no real edge.
			if (t[i] == t[i + 1] || t[i + 1] == t[i + 2] || t[i] == t[i + 2]) continue;
			for (int k = 0; k < 3; k++)
			{
				// Each edge is keyed by its sorted ends as a * 100 + b, which is unique while
				// indices stay below 100; this mesh has 26.
				int a = Mathf.Min(t[i + k], t[i + (k + 1) % 3]), b = Mathf.Max(t[i + k], t[i + (k + 1) % 3]);
				edges[a * 100L + b] = edges.TryGetValue(a * 100L + b, out int n) ? n + 1 : 1;
			}
		}
		Assert.All(edges.Values, n => Assert.Equal(2, n));
		Assert.InRange(cloth.pressure, sphere.minPressure, sphere.maxPressure);
		Assert.NotEqual(0.9f, cloth.pressure, 3);

		// With time scale 0, one step is enough for the sphere to pause by disabling both the
		// cloth and its renderer.
		Time.timeScale = 0;
		Engine.Step();
		Assert.False(cloth.enabled);
		Assert.False(go.GetComponent<ClothRenderer>().enabled);
	}

	[Fact]
	public void ElderBlobIsAQuadSkinnedToTwoBonesPlayingALoop()
	{
		Engine.Reset();
		GameObject go = new GameObject("Elder");
		go.transform.position = new Vector3(3, 1, 2);
		go.AddComponent<ProceduralAmorphusElderBlobMesh>();
		Engine.Step();

		SkinnedMeshRenderer skin = go.GetComponent<SkinnedMeshRenderer>();
		Mesh mesh = skin.sharedMesh;
		Assert.Equal(4, mesh.vertexCount);
		Assert.Equal("Diffuse", skin.material.shader.name);
		// Vertices 0 and 1 follow bone 0, named Lower; vertices 2 and 3 follow bone 1, Upper.
		Assert.Equal(new[] { 0, 0, 1, 1 }, mesh.boneWeights.Select(w => w.boneIndex0));
		Assert.Equal(new[] { "Lower", "Upper" }, skin.bones.Select(b => b.name));
		// Bind pose 0 leaves vertex 0 where it is, while bind pose 1 maps vertex 3 to (1, 0, 0).
		// The object's position (3, 1, 2) appears in neither.
		Assert.Equal(mesh.vertices[0], mesh.bindposes[0].MultiplyPoint3x4(mesh.vertices[0]));
		Assert.Equal(new Vector3(1, 0, 0), mesh.bindposes[1].MultiplyPoint3x4(mesh.vertices[3]));
		Assert.Equal(WrapMode.Loop, go.GetComponent<Animation>().wrapMode);
	}
}
