/*
 * Exercises enemy spawning, path following and base damage on a small hex grid. Every test calls
 * BuildScene first, which resets the engine and the static spawn events, steps twice before
 * reading grid.hexCells, links a spawn cell to the grid's left column, and places a base tower
 * whose HP is mirrored into the player health resource. Walk steps a follower frame by frame and
 * records the cells it passes, so tests can compare that trail with the follower's planned Path.
 * Health starts at the base's 20 HP, and each enemy that reaches the base takes its baseDamage off
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
	internal HexGrid grid;
	internal SpawnCell spawn;
	internal HexCell baseCell;
	internal Pathfinder pathfinder;
	internal PlayerHealth health;
	internal Resource money;
	internal Enemy prototype;

	// A 4 x 2 grid whose left edge is linked to a spawn cell, the base on the far right, a health
	// resource mirrored from the base and an enemy prefab that pays money when it dies.
	internal void BuildScene()
	{
		Engine.Reset();
		// Both events are static, so handlers added by an earlier test would otherwise still fire
		// here.
		SpawnCell.EnemySpawnAnywhere = null;
		SpawnCell.SpecificEnemySpawnAnywhere = null;
		health = new GameObject("Health").AddComponent<PlayerHealth>();
		health.maxQuantity = 100;
		money = new GameObject("Money").AddComponent<Resource>();
		money.maxQuantity = 100;
		pathfinder = new GameObject("Pathfinder").AddComponent<Pathfinder>();
		grid = new GameObject("Grid").AddComponent<HexGrid>();
		grid.columns = 4;
		grid.rows = 2;
		grid.radius = 5;
		spawn = new GameObject("Spawn").AddComponent<SpawnCell>();
		spawn.transform.position = new Vector3(-7.5f, 0, 8.66f);
		// The cells in grid.hexCells are indexed right after this, so these frames have to run
		// first.
		Engine.Step(2);
		baseCell = grid.hexCells[3][1];
		spawn.baseCell = baseCell;
		// The spawn cell is not one of the grid's cells, and linking it both ways to [0][0] and
		// [0][1] is what gives the pathfinder a way out of it.
		foreach (HexCell cell in new[] { grid.hexCells[0][0], grid.hexCells[0][1] })
		{
			spawn.neighbors.Add(cell);
			cell.neighbors.Add(spawn);
		}

		// initialHP 20 is the value health reports once the link has run for a frame, as the first
		// test asserts.
		Tower baseTower = Engine.Prefab("Base").AddComponent<Tower>();
		baseTower.initialHP = 20;
		TowerHealthResourceLink link = baseTower.gameObject.AddComponent<TowerHealthResourceLink>();
		link.resource = health;
		TowerFactoryBase.CreateTowerOfType(baseTower, baseCell, null);

		prototype = MakeEnemyPrefab("Enemy");
		prototype.baseDamage = 3;
		EnemyResourceContents reward = prototype.gameObject.AddComponent<EnemyResourceContents>();
		reward.resource = money;
		reward.quantity = 5;
	}

	/// <summary>
	/// Builds a moving enemy prefab: a gravity-free Rigidbody with drag 2, a collider, a
	/// PathFollower that shares the scene's pathfinder, and an explosion prefab used when it dies.
	/// </summary>
	internal Enemy MakeEnemyPrefab(string name)
	{
		GameObject go = Engine.Prefab(name);
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.drag = 2;
		go.AddComponent<SphereCollider>();
		go.AddComponent<PathFollower>().pathfinder = pathfinder;
		Enemy enemy = go.AddComponent<Enemy>();
		enemy.explosion = Engine.Prefab("Explosion");
		return enemy;
	}

	// Steps until the follower's object is gone (or the frames run out); returns the cells it stood on.
	internal static List<HexCell> Walk(PathFollower follower, int frames)
	{
		List<HexCell> cells = new List<HexCell>();
		// The follower converts to false once its object is destroyed, so the loop ends early when
		// the enemy is removed at the base.
		for (int i = 0; i < frames && follower; i++)
		{
			Engine.Step();
			// Only a change of cell is recorded, so a follower that stands in one cell for many
			// frames adds it once: A,A,B,B,C becomes A,B,C.
			if (follower && (cells.Count == 0 || cells[cells.Count - 1] != follower.currentCell))
				cells.Add(follower.currentCell);
		}
		return cells;
	}

	[Fact]
	public void SpawnedEnemyWalksCellByCellToTheBaseAndTakesItsDamageOffTheHealth()
	{
		BuildScene();
		ActiveEnemyCollection collection = new GameObject("Enemies").AddComponent<ActiveEnemyCollection>();
		// This frame lets the link copy the base's 20 HP into health before the first spawn.
		Engine.Step();
		Assert.Equal(20, health.Quantity);

		Enemy enemy = spawn.Spawn(prototype);
		PathFollower follower = enemy.GetComponent<PathFollower>();
		Assert.Equal(spawn.transform.position, enemy.transform.position);
		Assert.Contains(enemy, collection.activeEnemies);
		int died = 0, destroyed = 0;
		enemy.Died += (e, a) => died++;
		enemy.Destroyed += (e, a) => destroyed++;

		Engine.Step();
		Assert.Equal(new[] { enemy }, collection.EnemiesInCell(spawn));
		List<HexCell> path = follower.Path;
		Assert.Equal(spawn, path[0]);
		Assert.Equal(baseCell, path[path.Count - 1]);
		List<HexCell> walked = Walk(follower, 3000);
		// Prepending the spawn cell covers the start even if the first recorded frame is already
		// past it, and Distinct drops it if it was recorded anyway; the base cell is left out of
		// the comparison because the enemy is destroyed as it arrives.
		walked.Insert(0, spawn);
		Assert.Equal(path.Take(path.Count - 1), walked.Distinct());

		Assert.False(enemy);
		Assert.True(died == 1 && destroyed == 1 && enemy.hasDamagedBase);
		// 20 base HP minus the enemy's baseDamage of 3 gives 17, and money stays 0 because dying
		// at the base pays out no reward.
		Assert.Equal(17, health.Quantity);
		Assert.Equal(0, money.Quantity);
		Assert.Empty(collection.activeEnemies);
		Assert.Single(Engine.Scene, go => go.name == "Explosion(Clone)");

		// A destroyed collection no longer hears of spawns.
		Object.Destroy(collection.gameObject);
		Engine.Step();
		spawn.Spawn(prototype);
		Assert.Empty(collection.activeEnemies);
	}

	[Fact]
	public void EnemyWhoseNextCellGetsATowerTakesAnotherWay()
	{
		BuildScene();
		Enemy enemy = spawn.Spawn(prototype);
		PathFollower follower = enemy.GetComponent<PathFollower>();
		Engine.Step();
		HexCell blocked = follower.Path[1];
		// Building on the cell right after the spawn, once the route is already planned, forces a
		// new route in the middle of the walk.
		TowerFactoryBase.CreateTowerOfType(Engine.Prefab("Wall").AddComponent<Tower>(), blocked, null);

		List<HexCell> walked = Walk(follower, 3000);

		Assert.DoesNotContain(blocked, walked);
		Assert.False(enemy);
		Assert.Equal(17, health.Quantity);
	}

	[Fact]
	public void SpawnerEnemyProducesAChildWithItsShareOfHPOnItsOwnCell()
	{
		BuildScene();
		Enemy spawner = MakeEnemyPrefab("Spawner");
		spawner.startingHP = 200;
		EnemySpawn spawning = spawner.gameObject.AddComponent<EnemySpawn>();
		spawning.spawnEnemyPrefab = prototype;
		spawning.spawnCooldown = 1;
		spawning.spawnHPPercent = .1f;
		GameObject point = new GameObject("SpawnPoint");
		point.transform.parent = spawner.transform;
		point.transform.localPosition = new Vector3(0, 2, 0);
		spawning.spawnPoint = point.transform;

		Enemy parent = spawn.Spawn(spawner);
		PathFollower parentFollower = parent.GetComponent<PathFollower>();
		Engine.Step(40);
		// 200 starting HP minus 50 leaves 150, and spawnHPPercent 0.1 of that gives the child the
		// 15 HP asserted below.
		parent.DealDamage(50);
		GameObject child = null;
		HexCell parentCell = null;
		for (int i = 0; i < 100 && child == null; i++)
		{
			// The cell is read before each step, so when the child first appears this holds the
			// parent's cell in the frame that made it.
			parentCell = parentFollower.currentCell;
			Engine.Step();
			child = Engine.Scene.FirstOrDefault(go => go.name == "Enemy(Clone)");
		}
		Assert.NotNull(child);
		// The child appears at the spawn point, two units above the parent, and not at the
		// parent's origin.
		Assert.Equal(parent.GetComponent<EnemySpawn>().spawnPoint.position, child.transform.position);
		Engine.Step();
		Assert.Equal(15, child.GetComponent<Enemy>().HP);
		Assert.Equal(parentCell, child.GetComponent<PathFollower>().currentCell);
		Assert.Equal(baseCell, child.GetComponent<PathFollower>().destination);
	}

	[Fact]
	public void ArriveAtDestinationFiresOnceHoweverLongTheFollowerStaysOverTheBase()
	{
		BuildScene();
		GameObject drone = new GameObject("Drone");
		drone.AddComponent<Rigidbody>().useGravity = false;
		drone.GetComponent<Rigidbody>().drag = 2;
		PathFollower follower = drone.AddComponent<PathFollower>();
		follower.pathfinder = pathfinder;
		follower.startCell = spawn;
		follower.destination = baseCell;
		int arrivals = 0;
		follower.ArriveAtDestination += (sender, e) => arrivals++;
		// The drone has no Enemy component, so reaching the base fires the arrival event but takes
		// no health, as the later check of 20 confirms.
		for (int i = 0; i < 3000 && arrivals == 0; i++) Engine.Step();
		Assert.Equal(1, arrivals);

		Engine.Step(500);
		Assert.Equal(1, arrivals);
		Assert.Equal(20, health.Quantity);

		// One that starts on its destination has a path of that cell alone and arrives as well.
		PathFollower home = new GameObject("Home").AddComponent<PathFollower>();
		home.gameObject.AddComponent<Rigidbody>().useGravity = false;
		home.transform.position = baseCell.transform.position;
		home.pathfinder = pathfinder;
		home.startCell = home.destination = baseCell;
		home.ArriveAtDestination += (sender, e) => arrivals++;
		Engine.Step(2);
		Assert.Equal(2, arrivals);
	}

	[Fact]
	public void SpawnEventsCarryThePrototypeOrTheClone()
	{
		BuildScene();
		List<string> seen = new List<string>();
		SpawnCell.EnemySpawnAnywhere += (e, a) => seen.Add("anywhere " + e.name);
		SpawnCell.SpecificEnemySpawnAnywhere += (e, a) => seen.Add("specific anywhere " + e.name);
		spawn.EnemySpawn += (e, a) => seen.Add("spawn " + e.name);
		spawn.SpecificEnemySpawn += (e, a) => seen.Add("specific " + e.name);

		Enemy enemy = spawn.Spawn(prototype);

		Assert.NotSame(prototype, enemy);
		// The non-specific events carry the prototype's name and the specific ones the clone's,
		// and both static events fire before the cell's own.
		Assert.Equal(new[] { "anywhere Enemy", "specific anywhere Enemy(Clone)", "spawn Enemy", "specific Enemy(Clone)" }, seen);
	}
}
