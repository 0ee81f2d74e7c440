/*
 * Tests tower combat on the scene that EnemyTests builds: a grid, a spawn, an enemy prototype, and
 * money and health resources. PlaceTower makes a tower prefab with a muzzle and a trigger range
 * sphere and clones it onto a cell through TowerFactoryBase.CreateTowerOfType, while Bullet makes
 * a tracking projectile prefab. Several tests set canFire false and call Fire themselves so that
 * shots happen only when the test chooses. The tests then step frames and check HP, tracked
 * enemies, effects, explosion clones and the event handlers left on the enemy.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
	/// <summary>
	/// xUnit creates a new instance of this class for each test, so every test gets its own
	/// EnemyTests and calls BuildScene on it first.
	/// </summary>
	readonly EnemyTests scene = new EnemyTests();

	// A tower prefab with a muzzle and a range sphere, placed on a cell of the scene's grid.
	Tower PlaceTower(HexCell cell, ProjectileBase projectile, float range)
	{
		// The Tower returned belongs to the clone placed on the given cell, not to the prefab
		// built here.
		Tower tower = Engine.Prefab("Tower").AddComponent<Tower>();
		GameObject muzzle = new GameObject("Muzzle");
		muzzle.transform.parent = tower.transform;
		muzzle.transform.localPosition = new Vector3(0, 3, 0);
		tower.projectileSpawnPoint = muzzle.transform;
		GameObject sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		sphere.transform.parent = tower.transform;
		sphere.collider.isTrigger = true;
		tower.rangeSphere = sphere.AddComponent<RangeSphere>();
		tower.rangeSphere.tower = tower;
		tower.rangeSphere.range = range;
		// Each "as" gives null for the wrong type, so only the field matching the prefab's type is
		// set. isAOE is true only when the sphere field is set.
		tower.projectile = projectile as TrackingProjectile;
		tower.aoeProjectile = projectile as ExpandingSphereProjectile;
		tower.isAOE = tower.aoeProjectile != null;
		return TowerFactoryBase.CreateTowerOfType(tower, cell, null).GetComponent<Tower>();
	}

	static TrackingProjectile Bullet(float damage)
	{
		// No gravity, a drag of 3, and a sphere collider to hit with.
		GameObject go = Engine.Prefab("Bullet");
		go.AddComponent<Rigidbody>().useGravity = false;
		go.GetComponent<Rigidbody>().drag = 3;
		go.AddComponent<SphereCollider>();
		TrackingProjectile projectile = go.AddComponent<TrackingProjectile>();
		projectile.damageToDeal = damage;
		return projectile;
	}

	[Fact]
	public void TowerShootsAWalkingEnemyDeadAndItsRewardIsPaidOnce()
	{
		scene.BuildScene();
		TrackingProjectile bullet = Bullet(10);
		bullet.detonation = Engine.Prefab("Flash").AddComponent<Detonator>();
		Tower tower = PlaceTower(scene.grid.hexCells[1][1], bullet, 24);
		new GameObject("Camera").AddComponent<MaxCamera>();
		scene.prototype.gameObject.AddComponent<FloatingEnemyHealthBar>();
		Enemy enemy = scene.spawn.Spawn(scene.prototype);
		System.Collections.Generic.List<float> hits = new System.Collections.Generic.List<float>();
		enemy.Damaged += (e, a) => hits.Add(e.HP);
		float barScale = -1;

		// Steps until the enemy is destroyed or 1000 frames pass, recording the health plane's
		// width the first time it appears.
		for (int i = 0; i < 1000 && enemy; i++)
		{
			Engine.Step();
			GameObject plane = Engine.Scene.FirstOrDefault(go => go.name == "Health Plane");
			if (barScale < 0 && plane != null) barScale = plane.transform.localScale.x;
		}

		// HP after each hit is 15, 5, −5, because the prototype starts at 25 and each bullet deals
		// 10. The bar first appears after the first hit at scale 0.6, which is 15 / 25.
		Assert.Equal(new[] { 15f, 5f, -5f }, hits.Take(3));
		Assert.Equal(.6f, barScale, 3);
		Assert.DoesNotContain(Engine.Scene, go => go.name == "Health Bar");
		Assert.True(enemy.isDead && !enemy.hasDamagedBase);
		Assert.False(enemy);
		// The reward is paid once and base health is untouched, since the enemy died without
		// damaging the base.
		Assert.Equal(5, scene.money.Quantity);
		Assert.Equal(20, scene.health.Quantity);
		Assert.Empty(tower.trackedEnemies);
		Assert.Contains(Engine.Scene, go => go.name == "Flash(Clone)");
	}

	[Fact]
	public void FirstAimsAtTheEnemyNearerItsGoalAndLastAtTheOther()
	{
		scene.BuildScene();
		Tower tower = PlaceTower(scene.grid.hexCells[1][1], Bullet(0), 100);
		tower.canFire = false;
		Enemy ahead = scene.spawn.Spawn(scene.prototype);
		// The first enemy walks for 100 frames before the second spawns, so it is nearer the goal.
		// Tracked enemies stay in the order they entered range.
		Engine.Step(100);
		Enemy behind = scene.spawn.Spawn(scene.prototype);
		Engine.Step(5);
		Assert.Equal(new[] { ahead, behind }, tower.trackedEnemies);

		// Last picks the enemy furthest from its goal and First the one nearest, each after one
		// frame.
		tower.priorityType = PriorityType.Last;
		Engine.Step();
		Assert.Same(behind, tower.currentTarget);
		tower.priorityType = PriorityType.First;
		Engine.Step();
		Assert.Same(ahead, tower.currentTarget);
	}

	[Fact]
	public void SlowSphereHalvesAnEnemysThrustAndGivesItBackAfterItsDuration()
	{
		scene.BuildScene();
		SlowSphereProjectile slow = Engine.Prefab("Slow").AddComponent<SlowSphereProjectile>();
		slow.gameObject.AddComponent<SphereCollider>().isTrigger = true;
		slow.damageToDeal = 0;
		slow.duration = .2f;
		slow.slowDuration = 1;
		Tower tower = PlaceTower(scene.grid.hexCells[1][1], slow, 100);
		Enemy enemy = scene.spawn.Spawn(scene.prototype);
		PathFollower follower = enemy.GetComponent<PathFollower>();
		// Firing stops as soon as one slow lands, so the timings below come from that single
		// effect.
		for (int i = 0; i < 100 && !enemy.GetComponent<SlowEffect>(); i++) Engine.Step();
		tower.canFire = false;

		Engine.Step();
		// While slowed, thrust halves from 10 to 5 and forward thrust from 2 to 1. It is still
		// slowed 45 frames later, and 10 frames after that both values are back and the effect is
		// gone.
		Assert.Equal(5, follower.thrust);
		Assert.Equal(1, follower.forwardThrust);
		Engine.Step(45);
		Assert.Equal(5, follower.thrust);
		Engine.Step(10);
		Assert.Equal(10, follower.thrust);
		Assert.Equal(2, follower.forwardThrust);
		Assert.False(enemy.GetComponent<SlowEffect>());

		// Without autodestruct a sphere stays at its full size after its duration.
		ExpandingSphereProjectile kept = new GameObject("Kept").AddComponent<ExpandingSphereProjectile>();
		// A fresh sphere with autodestruct off survives 60 frames at scale 5.
		kept.autodestruct = false;
		Engine.Step(60);
		Assert.True(kept);
		Assert.Equal(5, kept.transform.localScale.x);
	}

	[Fact]
	public void DamageOverTimeStacksToMaxStackAndStopsWithTheEnemysDeath()
	{
		scene.BuildScene();
		TrackingProjectile bullet = Bullet(0);
		ApplyStackingDotHitAction action = bullet.gameObject.AddComponent<ApplyStackingDotHitAction>();
		action.effectPrototype = Engine.Prefab("Dot").AddComponent<StackingDamageOverTimeEffect>();
		action.effectPrototype.quantity = 2;
		action.effectPrototype.maxStack = 2;
		action.effectPrototype.duration = 10;
		bullet.hitActions.Add(action);
		Tower tower = PlaceTower(scene.grid.hexCells[1][1], bullet, 100);
		tower.canFire = false;
		scene.prototype.startingHP = 1000;
		Enemy enemy = scene.spawn.Spawn(scene.prototype);
		Engine.Step();
		// Three shots are fired, and each is waited out until its bullet clone is gone. With a
		// quantity of 2 and a stack cap of 2, the enemy then loses 4 HP over 50 frames.
		for (int shot = 0; shot < 3; shot++)
		{
			tower.Fire(enemy);
			for (int i = 0; i < 200 && Engine.Scene.Any(go => go.name == "Bullet(Clone)"); i++) Engine.Step();
		}

		float hp = enemy.HP;
		Engine.Step(50);
		Assert.Equal(hp - 4, enemy.HP, 2);
		// Damage of HP + 1 leaves exactly −1. The effect is removed within two frames and deals
		// nothing more, so HP stays at −1.
		enemy.DealDamage(enemy.HP + 1);
		Engine.Step(2);
		Assert.False(enemy.GetComponent<StackingDamageOverTimeEffect>());
		Engine.Step(20);
		Assert.Equal(-1, enemy.HP, 2);
	}

	[Fact]
	public void EnemyPushedToMinus55BlowsUpAtOnceWhileOneAtMinus1FallsFirst()
	{
		scene.BuildScene();
		GameObject ground = new GameObject("Terrain");
		ground.AddComponent<Terrain>().terrainData = new TerrainData();
		ground.AddComponent<TerrainCollider>();
		ground.transform.position = new Vector3(-50, 0, -50);
		Enemy shattered = scene.spawn.Spawn(scene.prototype);
		Enemy falling = scene.spawn.Spawn(scene.prototype);
		Engine.Step(30);
		// At HP −55 the enemy is destroyed on the next frame, while at HP −1 it falls first and is
		// gone within 100 frames. Each death leaves an explosion clone.
		shattered.DealDamage(shattered.HP + 55);
		falling.DealDamage(falling.HP + 1);
		float height = falling.transform.position.y;

		Engine.Step();
		Assert.False(shattered);
		Engine.Step(20);
		Assert.True(falling && falling.transform.position.y < height);
		int frames = 0;
		for (; frames < 200 && falling; frames++) Engine.Step();
		Assert.False(falling);
		Assert.True(frames < 100);
		Assert.Equal(2, Engine.Scene.Count(go => go.name == "Explosion(Clone)"));
	}

	[Fact]
	public void CrushingBlowRunsBeforeTheBaseDamage()
	{
		scene.BuildScene();
		TrackingProjectile bullet = Bullet(10);
		CrushingBlowHitAction crush = bullet.gameObject.AddComponent<CrushingBlowHitAction>();
		// 5% of the full 100 HP is 5, and the bullet's 10 then leaves 85. The other order would
		// take 5% of 90, which is 4.5, and leave 85.5.
		crush.percentDamage = .05f;
		bullet.hitActions.Add(crush);
		Tower tower = PlaceTower(scene.grid.hexCells[1][1], bullet, 100);
		tower.canFire = false;
		scene.prototype.startingHP = 100;
		Enemy enemy = scene.spawn.Spawn(scene.prototype);
		Engine.Step();
		tower.Fire(enemy);
		for (int i = 0; i < 200 && enemy.HP == 100; i++) Engine.Step();
		Assert.Equal(85, enemy.HP, 3);
	}

	// The handlers an enemy's Died and Destroyed events hold for a listener.
	static int Handlers(Enemy enemy, object listener)
	{
		// A field-like event is stored in a private field of the same name, which is read here by
		// reflection. Delegates whose Target is the listener are counted, and an event with no
		// handlers adds nothing.
		int count = 0;
		foreach (string name in new[] { "Died", "Destroyed" })
		{
			System.Delegate handlers = (System.Delegate)typeof(Enemy).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(enemy);
			if (handlers != null) count += handlers.GetInvocationList().Count(d => d.Target == listener);
		}
		return count;
	}

	[Fact]
	public void ConeAndTowerLetGoOfAnEnemyThatLeavesOrOutlivesThem()
	{
		scene.BuildScene();
		Tower tower = PlaceTower(scene.grid.hexCells[1][1], Bullet(0), 100);
		tower.canFire = false;
		ConeOfEffect cone = new GameObject("Cone").AddComponent<ConeOfEffect>();
		cone.gameObject.AddComponent<SphereCollider>().isTrigger = true;
		cone.tower = tower;
		cone.emitters = new System.Collections.Generic.List<ParticleEmitter>();
		Enemy enemy = scene.spawn.Spawn(scene.prototype);
		// Entering and leaving twice must neither keep the enemy in the cone nor leave the cone
		// subscribed to it.
		for (int pass = 0; pass < 2; pass++)
		{
			cone.transform.position = enemy.transform.position;
			Engine.Step();
			Assert.Contains(enemy, cone.enemiesInArea);
			cone.transform.position = new Vector3(0, -100, 0);
			Engine.Step();
		}
		Assert.Empty(cone.enemiesInArea);
		Assert.Equal(0, Handlers(enemy, cone));

		// Once parented to the tower, the cone is destroyed with it on Delete. The enemy survives,
		// and neither the tower nor the cone leaves a handler on it.
		cone.transform.parent = tower.transform;
		cone.transform.position = enemy.transform.position;
		Engine.Step();
		Assert.Contains(enemy, tower.trackedEnemies);
		tower.Delete();
		Engine.Step();
		Assert.True(enemy && !cone);
		Assert.Equal(0, Handlers(enemy, tower) + Handlers(enemy, cone));
	}

	[Fact]
	public void ProjectileWhoseTargetIsDestroyedGoesWithIt()
	{
		scene.BuildScene();
		Tower tower = PlaceTower(scene.grid.hexCells[1][1], Bullet(0), 100);
		tower.canFire = false;
		Enemy enemy = scene.spawn.Spawn(scene.prototype);
		Engine.Step();
		// The shot is fired and the enemy is then killed with 100 damage. The frame that destroys
		// the enemy destroys the bullet clone too.
		tower.Fire(enemy);
		Engine.Step();
		GameObject shot = Engine.Scene.Single(go => go.name == "Bullet(Clone)");
		enemy.DealDamage(100);
		Engine.Step();
		Assert.False(enemy);
		Assert.False(shot);
	}
}
