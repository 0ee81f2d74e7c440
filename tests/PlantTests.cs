/*
 * Each test starts with Engine.Reset and drives the plant simulation frame by frame, checking it
 * only from outside. The checks cover node growth and the mesh that follows it, hormone-driven
 * growth and decay, hormone clamping, branching, node merging, and a seed landing on terrain.
 * Plant() puts the stem and its hormone, messenger and renderer components on one object. The mesh
 * itself is read from a separate object found by name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlantTests
{
	// A plant as the plant game's scene holds it: a stem with its hormones, messenger and renderer.
	static PStem Plant()
	{
		// Every component shares the stem's object. The mesh that PlantMeshVertices reads sits on
		// a different object named "Plant GameObject".
		GameObject go = new GameObject("Plant");
		PStem stem = go.AddComponent<PStem>();
		go.AddComponent<PAuxins>();
		go.AddComponent<PAbscisicAcid>();
		go.AddComponent<PCytokinins>();
		go.AddComponent<HormonePlantMessenger>();
		go.AddComponent<PTreeRenderer>();
		return stem;
	}

	static int PlantMeshVertices()
	{
		// Single throws unless exactly one object has that name, so every test that calls this
		// expects one such mesh object, even after the stem has branched.
		return Engine.Scene.Single(go => go.name == "Plant GameObject").GetComponent<MeshFilter>().mesh.vertexCount;
	}

	[Fact]
	public void StemGrowsItsFirstNodeToMaxLengthThenAChildAndTheMeshFollows()
	{
		Engine.Reset();
		PStem stem = Plant();
		Engine.Step(2);
		PNode first = stem.baseNode;
		Assert.Equal(36, PlantMeshVertices());

		int steps = 0;
		// steps++ is tested after the child check, so the loop ends when the child appears or
		// after 100 more steps. If it gives up, first.child stays null and the asserts below fail
		// on it.
		while (first.child == null && steps++ < 100)
			Engine.Step();

		// Growth stops exactly at maxLength: the child appears once the node's y scale has reached
		// it, and the node's own growth rate drops to zero.
		Assert.Equal(first.maxLength, first.transform.localScale.y);
		// Unity's Vector3 == compares within a small tolerance, which Assert.Equal would not, so
		// the child counts as sitting at the parent's far end up to float error.
		Assert.True(first.child.transform.position == first.farEnd.transform.position);
		Assert.Equal(0f, first.growthRate);
		Assert.Empty(first.branches);
		// The newest node becomes the stem's terminal node, which is the node the messenger test
		// reads growth from.
		Assert.Same(first.child, stem.terminalNode);
		Engine.Step();
		// The mesh catches up one step after the child appears, going from 36 to 48 vertices, 12
		// more.
		Assert.Equal(48, PlantMeshVertices());
	}

	[Fact]
	public void MessengerSetsGrowthFromAuxinsLessAbscisicAcidAndHormonesDecay()
	{
		Engine.Reset();
		PStem stem = Plant();
		HormoneDisplay display = stem.gameObject.AddComponent<HormoneDisplay>();
		display.hormones.Add(stem.GetComponent<PAuxins>());
		Engine.Step();
		stem.GetComponent<PAuxins>().currentValue = 90;
		stem.GetComponent<PAbscisicAcid>().currentValue = 20;
		// One step does both jobs. The terminal node's growth comes from 90 − 20 = 70 and is
		// expected as 0.0014. In the same frame auxins fall by 0.1 to 89.9 and abscisic acid by
		// 0.01 to 19.99.
		Engine.Step();

		Assert.Equal(0.0014f, stem.terminalNode.growthRate, 6);
		Assert.Equal(89.9f, stem.GetComponent<PAuxins>().currentValue, 4);
		Assert.Equal(19.99f, stem.GetComponent<PAbscisicAcid>().currentValue, 4);
		// The display added above lists the auxins, so a GUI label naming them is expected in
		// Engine.Drawn.
		Assert.Contains(Engine.Drawn, line => line.StartsWith("Label") && line.EndsWith("Auxins"));
	}

	[Fact]
	public void HormoneSetOutsideItsRangeIsClamped()
	{
		Engine.Reset();
		PCytokinins cytokinins = new GameObject("Hormone").AddComponent<PCytokinins>();
		Engine.Step();
		cytokinins.currentValue = 150;
		// Clamping happens in the setter itself, with no step in between, so reading straight back
		// already shows the bound.
		Assert.Equal(100f, cytokinins.currentValue);
		cytokinins.currentValue = -5;
		Assert.Equal(0f, cytokinins.currentValue);
	}

	[Fact]
	public void NodeBranchesOnlyWhenItsRollIsUnderItsChance()
	{
		Engine.Reset();
		PStem stem = Plant();
		PCytokinins cytokinins = stem.GetComponent<PCytokinins>();
		Engine.Step(2);
		PNode first = stem.baseNode;
		while (first.child == null)
		{
			// Cytokinins 100 give the growing node a chance of 1.
			cytokinins.currentValue = 100;
			Engine.Step();
		}

		// Assert.Single also fails if the node branched more than once while it grew.
		PStem branch = Assert.Single(first.branches);
		Assert.NotNull(branch.GetComponent<PAuxins>());
		Assert.NotNull(branch.GetComponent<HormonePlantMessenger>());
		// branchOrigin maps each branch to where along its parent it starts; here that must be
		// between 0.8 and 1.
		Assert.InRange(first.branchOrigin[branch], .8f, 1f);
		Engine.Step(3);
		Assert.True(branch.baseNode.isReady);
		// The single mesh covers both stems: 12 × 4 + 12 × 3 = 84 vertices.
		Assert.Equal(12 * 4 + 12 * 3, PlantMeshVertices());

		// A stem with no messenger up its chain makes its child in the step it branches.
		PStem bare = new GameObject("Bare").AddComponent<PStem>();
		bare.stemChance = 1;
		Engine.Step(2);
		while (bare.baseNode.branches.Count == 0)
			Engine.Step();
		Assert.NotNull(bare.baseNode.child);
	}

	[Fact]
	public void ThickNodeMergesItsChildAndJoinsTheGrandchildAsItIs()
	{
		Engine.Reset();
		PStem stem = new GameObject("Stem").AddComponent<PStem>();
		stem.offsetWeight = .13f;
		Engine.Step(2);
		PNode first = stem.baseNode;
		// Loops until the first node grows past maxLength. At each step it checks that a
		// grandchild which took the child's place has kept its rotation.
		while (first.transform.localScale.y <= first.maxLength)
		{
			PNode grandchild = first.child != null ? first.child.child : null;
			Quaternion pose = grandchild != null ? grandchild.transform.rotation : Quaternion.identity;
			Engine.Step();
			// first.child equal to the remembered grandchild means the merge happened in this
			// step: the old child is gone and its child now hangs from first.
			if (first.child == grandchild && grandchild != null)
				Assert.True(grandchild.transform.rotation == pose);
		}
		// After merging, the first node's joint is connected to the new child's rigidbody.
		Assert.Same(first.child.rigidbody, first.GetComponent<ConfigurableJoint>().connectedBody);
	}

	[Fact]
	public void SeedGrowsItsTreeOnTheSurfaceOfARaisedTerrain()
	{
		Engine.Reset();
		GameObject ground = new GameObject("Terrain");
		ground.AddComponent<Terrain>().terrainData = new TerrainData();
		ground.AddComponent<TerrainCollider>();
		// The tree's expected y of 10 is this raised height of the terrain object.
		ground.transform.position = new Vector3(0, 10, 0);
		GameObject seed = new GameObject("Seed");
		seed.AddComponent<Rigidbody>();
		seed.AddComponent<SphereCollider>();
		seed.AddComponent<PSeed>().tree = Engine.Prefab("Tree");
		seed.transform.position = new Vector3(5, 12, 5);
		// After 60 steps the seed is expected inactive and a clone of the Tree prefab placed in
		// the scene.
		Engine.Step(60);
		Assert.False(seed.active);
		Assert.Equal(10f, Engine.Scene.Single(go => go.name == "Tree(Clone)").transform.position.y);
	}
}
