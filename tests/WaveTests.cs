/*
 * Runs levels, waves and wave groups through Engine frames, with enemies built from prefab
 * prototypes and counted live in the scene. Helpers build fixtures as a scene holds them; Link in
 * particular fills EngineLinkHandler's lists before it wakes. Tests cover a level placing its base
 * and tower layout, clock-driven and completion-chained wave starts, spawn counts with HP and
 * resource bonuses, the seeded generator and its release of destroyed levels, the recording
 * LevelCreator, and the countdown HUD. Timings assume 0.02 s a step, so 45 steps are 0.9 s.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class WaveTests
{
	static Enemy EnemyPrefab(string name, float hp)
	{
		GameObject go = Engine.Prefab(name);
		Enemy enemy = go.AddComponent<Enemy>();
		enemy.userFacingName = name;
		// startingHP and HP start equal, and the bonus tests check that both are scaled.
		enemy.startingHP = enemy.HP = hp;
		go.AddComponent<Rigidbody>();
		go.AddComponent<PathFollower>();
		go.AddComponent<EnemyResourceContents>().isAddedOnDeath = false;
		// The icon name, for example SwarmIcon, is what Engine.Drawn shows in the countdown boxes.
		go.AddComponent<EnemyDescription>().icon = new Texture2D(8, 8) { name = name + "Icon" };
		return enemy;
	}

	static Wave MakeWave(SpawnCell cell, Enemy prototype, params float[] timing)
	{
		Wave wave = new GameObject("wave").AddComponent<Wave>();
		wave.cell = cell;
		wave.enemyPrototype = prototype;
		// Each timing entry is one spawn at that offset in seconds, so timing 0, 0.5, 1 spawns
		// three enemies.
		wave.timing = timing.ToList();
		return wave;
	}

	static WaveGroup Group(params Wave[] waves)
	{
		WaveGroup group = new GameObject("group").AddComponent<WaveGroup>();
		group.waves = waves.ToList();
		return group;
	}

	static SpawnCell Spawn(string name) { return new GameObject(name).AddComponent<SpawnCell>(); }

	// As a scene holds it: its lists are set before it wakes.
	static void Link(List<SpawnCell> cells, Level level)
	{
		GameObject go = new GameObject("EngineLink");
		// Unity runs Awake on a component added to an inactive object only when the object
		// activates, so the lists are in place before the handler wakes.
		go.active = false;
		EngineLinkHandler link = go.AddComponent<EngineLinkHandler>();
		link.spawnCells = cells;
		link.levels = new List<Level> { level };
		link.hexGrids = new List<HexGrid>();
		go.active = true;
	}

	static Level MakeLevel(float[] timing, params Wave[] waves)
	{
		Level level = new GameObject("Level").AddComponent<Level>();
		level.waves = waves.ToList();
		level.timing = timing.ToList();
		return level;
	}

	static List<Enemy> Alive()
	{
		return Engine.Scene.Select(go => go.GetComponent<Enemy>()).Where(e => e != null && !e.isDead).ToList();
	}

	/// <summary>
	/// 1000 damage is more than any HP these tests kill with it; the highest is the boss's 300.
	/// </summary>
	static void KillAll() { foreach (Enemy enemy in Alive()) enemy.DealDamage(1000); }

	[Fact]
	public void LevelBuildsItsBaseHandsItToTheSpawnCellsAndLoadsItsLayout()
	{
		Engine.Reset();
		// The prototype table is static, so it is emptied before Base and Wall are registered.
		TowerFactoryBase.prototypeByTowerType.Clear();
		TowerFactoryBase.prototypeByTowerType["Base"] = Engine.Prefab("Base").AddComponent<Tower>();
		TowerFactoryBase.prototypeByTowerType["Wall"] = Engine.Prefab("Wall").AddComponent<Tower>();
		HexGrid grid = new GameObject("Grid").AddComponent<HexGrid>();
		grid.columns = grid.rows = 3;
		SpawnCell spawn = Spawn("Spawn");
		Level level = MakeLevel(new float[] { 0 }, Group(MakeWave(spawn, EnemyPrefab("Swarm", 10), 0)));
		level.grid = grid;
		// The base goes at column 2, row 1 of the 3 × 3 grid.
		level.baseIndex = new Vector2(2, 1);
		level.baseType = "Base";
		level.towerLayout = Engine.Prefab("Layout").AddComponent<TowerLayoutState>();
		// Indexed column first, like hexCells: Wall at (0, 0), and empty strings for no tower at
		// (0, 1) and (0, 2).
		level.towerLayout.towerTypeByCellIndex = new List<List<string>> { new List<string> { "Wall", "", "" } };
		Link(new List<SpawnCell> { spawn }, level);
		DestinationCell destination = new GameObject("Destination").AddComponent<DestinationCell>();
		destination.baseType = "Base";
		grid.gameObject.active = false; // the grid is built a few frames after the level
		Engine.Step(3);
		grid.gameObject.active = true;
		// The level must cope with the grid arriving late: two steps after activation the base and
		// layout are expected in place.
		Engine.Step(2);

		Assert.Same(spawn, SpawnCell.activeSpawnCells.Single());
		Assert.Same(level, Level.activeLevels.Single());
		HexCell baseCell = grid.hexCells[2][1];
		Assert.Equal("Base(Clone)", baseCell.tower.name);
		// The spawn cell's baseCell is the cell the base was built on.
		Assert.Same(baseCell, spawn.baseCell);
		Assert.Equal("Wall(Clone)", grid.hexCells[0][0].tower.name);
		Assert.Null(grid.hexCells[0][1].tower);
		Assert.Same(level.layoutIO, level.GetComponent<TowerLayoutIO>());
		Assert.Equal("Base(Clone)", destination.tower.name);
	}

	[Fact]
	public void LevelByTheClockStartsEachWaveAtItsTimeAndHurryWaveBringsTheNextOn()
	{
		Engine.Reset();
		SpawnCell spawn = Spawn("Spawn");
		Enemy swarm = EnemyPrefab("Swarm", 10);
		Wave[] waves = { MakeWave(spawn, swarm, 0), MakeWave(spawn, swarm, 0), MakeWave(spawn, swarm, 0) };
		List<Wave> started = new List<Wave>();
		foreach (Wave wave in waves) wave.WaveStart += (w, e) => started.Add(w);
		Level level = MakeLevel(new float[] { 0, 1, 10 }, waves);
		int levelStarts = 0;
		level.LevelStart += (l, e) => levelStarts++;
		Engine.Step();

		// StartLevel starts wave 0 within the call itself, since its time is 0.
		level.StartLevel();
		Assert.Equal(new[] { waves[0] }, started);
		Assert.Equal(1, levelStarts);
		// 45 steps are 0.9 s, before wave 1's time of 1; 10 more steps reach 1.1 s.
		Engine.Step(45);
		Assert.Single(started);
		Engine.Step(10);
		Assert.Equal(waves.Take(2), started);
		// At 3.1 s the level is still far short of wave 2's time of 10.
		Engine.Step(100);
		Assert.Equal(2, started.Count);

		// HurryWave starts the next wave ahead of its time. Each of the three waves spawns once,
		// so three enemies are alive.
		level.HurryWave();
		Engine.Step(2);
		Assert.Equal(waves, started);
		Assert.Equal(3, Alive().Count);
	}

	[Fact]
	public void ChainedLevelStartsEachWaveWhenTheOneBeforeCompletes()
	{
		Engine.Reset();
		SpawnCell spawn = Spawn("Spawn");
		Enemy swarm = EnemyPrefab("Swarm", 10);
		// first spawns at 0 and 0.1 s and second once. Both level times are 0, but
		// waitForWaveCompletion holds second back.
		Wave first = MakeWave(spawn, swarm, 0, 0.1f), second = MakeWave(spawn, swarm, 0);
		Level level = MakeLevel(new float[] { 0, 0 }, first, second);
		level.waitForWaveCompletion = true;
		int waveCompletes = 0, allComplete = 0;
		// WaveComplete is a static event, cleared so handlers from other tests are not counted.
		Level.WaveComplete = null;
		Level.WaveComplete += (l, e) => waveCompletes++;
		level.AllWavesComplete += (l, e) => allComplete++;
		Engine.Step();

		level.StartLevel();
		// After 2 s both of first's enemies are out and second has not started, as WaveCount 1
		// shows.
		Engine.Step(100);
		Assert.Equal(2, Alive().Count);
		Assert.Equal(1, level.WaveCount);

		KillAll();
		Engine.Step(3);
		// Killing first's enemies raises WaveComplete once and starts second.
		Assert.Equal(1, waveCompletes);
		Assert.Equal(2, level.WaveCount);
		Assert.Single(Alive());
		Assert.Equal(0, allComplete);

		KillAll();
		Engine.Step(10);
		// Finishing the last wave raises AllWavesComplete and no further WaveComplete.
		Assert.Equal(1, waveCompletes);
		Assert.Equal(1, allComplete);
	}

	[Fact]
	public void WaveSpawnsItsCountWithBonusesAndItsGroupCompletesWithTheLastWave()
	{
		Engine.Reset();
		SpawnCell spawn = Spawn("Spawn");
		PlantEnemies table = new GameObject("Enemies").AddComponent<PlantEnemies>();
		table.swarmPrefab = table.littleBluePrefab = table.shineDogPrefab = table.blueZombiePrefab = EnemyPrefab("Swarm", 10);
		table.bigRedPrefab = EnemyPrefab("BigRed", 25);
		table.bigRedPrefab.GetComponent<EnemyResourceContents>().quantity = 4;
		// With no prototype of its own, the PlantEnemyWaveLink picks BigRed from the table,
		// spawning at 0, 0.5 and 1 s.
		Wave linked = MakeWave(spawn, null, 0, 0.5f, 1f);
		linked.gameObject.AddComponent<PlantEnemyWaveLink>().enemyType = PlantEnemies.EnemyType.BigRed;
		// HPBonus 2 doubles 25 to 50 HP, and resourceBonus 1.5 raises quantity 4 to 6.
		linked.HPBonus = 2;
		linked.resourceBonus = 1.5f;
		TowerGameSettings.difficultSetting = TowerGameSettings.DifficultySettings.Normal;
		Enemy boss = EnemyPrefab("Boss", 10);
		// Under Normal difficulty the boss takes NormalBossHP 300 in place of its 10.
		boss.gameObject.AddComponent<BossDifficultyHPScale>().NormalBossHP = 300;
		Wave other = MakeWave(spawn, boss, 0);
		WaveGroup group = Group(linked, other);
		List<Wave> completed = new List<Wave>();
		// One handler on both waves and the group records them in the order they complete.
		foreach (Wave wave in new Wave[] { linked, other, group }) wave.WaveComplete += (w, e) => completed.Add(w);
		Engine.Step();

		group.StartWave();
		// After 0.2 s only the two enemies timed at 0 exist: the first BigRed and the boss.
		Engine.Step(10);
		Assert.Equal(2, Alive().Count);
		// At 1.1 s the level is past the last BigRed's 1 s.
		Engine.Step(45);
		List<Enemy> bigReds = Alive().Where(e => e.userFacingName == "BigRed").ToList();
		Assert.Equal(3, bigReds.Count);
		Assert.All(bigReds, e => Assert.Equal(50f, e.startingHP));
		Assert.All(bigReds, e => Assert.Equal(50f, e.HP));
		Assert.All(bigReds, e => Assert.Equal(6f, e.GetComponent<EnemyResourceContents>().quantity));
		Assert.Equal(300f, Alive().Single(e => e.userFacingName == "Boss").HP);

		foreach (Enemy enemy in bigReds.Take(2)) enemy.DealDamage(1000);
		Engine.Step(2);
		Assert.Empty(completed);
		bigReds[2].DealDamage(1000);
		Engine.Step(2);
		// linked completes only when its third enemy dies, and the group waits for other as well.
		Assert.Equal(new Wave[] { linked }, completed);
		KillAll();
		Engine.Step(3);
		Assert.Equal(new Wave[] { linked, other, group }, completed);
	}

	static string GenerateNormalLevel(out Level level, float rating = 1)
	{
		Engine.Reset();
		TowerGameSettings.difficultSetting = TowerGameSettings.DifficultySettings.Normal;
		List<SpawnCell> cells = new List<SpawnCell> { Spawn("North"), Spawn("South") };
		PlantEnemies table = new GameObject("Enemies").AddComponent<PlantEnemies>();
		table.swarmPrefab = EnemyPrefab("Swarm", 10);
		table.littleBluePrefab = EnemyPrefab("LittleBlue", 20);
		table.bigRedPrefab = EnemyPrefab("BigRed", 40);
		table.shineDogPrefab = EnemyPrefab("ShineDog", 500);
		table.blueZombiePrefab = EnemyPrefab("BlueZombie", 30);
		// Every prototype but BlueZombie gets metadata of 4 per wave at the given rating, so the
		// generator has nothing to rate BlueZombie by.
		foreach (Enemy enemy in new[] { table.swarmPrefab, table.littleBluePrefab, table.bigRedPrefab, table.shineDogPrefab })
		{
			EnemyDifficultyMetadata data = enemy.gameObject.AddComponent<EnemyDifficultyMetadata>();
			data.defaultNumberPerWave = 4;
			data.defaultDifficultyRating = rating;
		}
		table.littleBluePrefab.GetComponent<EnemyDifficultyMetadata>().startingSpawnChance = 0.5f;
		table.shineDogPrefab.GetComponent<EnemyDifficultyMetadata>().isBoss = true;
		level = new GameObject("Level").AddComponent<Level>();
		level.isUsingAutomatedWaveGeneration = true;
		AutomatedWaveCreator creator = new GameObject("Creator").AddComponent<AutomatedWaveCreator>();
		creator.level = level;
		creator.generatorSeed = 3;
		Link(cells, level);
		// Generation runs in a task with a 10 s limit, so a generator that never returns fails the
		// test instead of hanging the run.
		Assert.True(System.Threading.Tasks.Task.Run(() => Engine.Step(2)).Wait(10000), "generation hangs");

		// The creator is expected to have switched its object off once the level is filled.
		Assert.False(creator.gameObject.active);
		// Level entries are groups of sub-groups of waves. For each wave the string records
		// prototype, spawn count, first time, HP bonus and resource bonus, so equal strings mean
		// equal levels.
		return string.Join("|", level.waves.Cast<WaveGroup>().SelectMany(g => g.waves).Cast<WaveGroup>().Select(sub =>
			string.Join(",", sub.waves.Select(w => w.enemyPrototype.name + "x" + w.timing.Count + "@" + w.timing[0] + "*" + w.HPBonus + "+" + w.resourceBonus))));
	}

	/// <summary>
	/// Built in its own method so no local of the calling test holds the level while the collector
	/// runs.
	/// </summary>
	static WeakReference GeneratedLevel() { Level level; GenerateNormalLevel(out level); return new WeakReference(level); }

	[Fact]
	public void GeneratedNormalLevelHasEighteenGroupsSpacedByFortyFiveSecondsAndTheSameForOneSeed()
	{
		Level level;
		string first = GenerateNormalLevel(out level);
		Assert.Equal(18, level.waves.Count);
		// Group i starts at i × 45 s: 0, 45, and so on up to 765.
		Assert.Equal(Enumerable.Range(0, 18).Select(i => i * 45f), level.timing);
		foreach (WaveGroup group in level.waves.Cast<WaveGroup>())
		{
			Assert.Equal(2, group.waves.Count);
			Assert.All(group.waves.Cast<WaveGroup>(), sub => Assert.InRange(sub.waves.Count, 1, 3));
		}
		Assert.DoesNotContain("BlueZombie", first);
		System.Func<Wave, List<Wave>> spawned = g => ((WaveGroup)g).waves.Cast<WaveGroup>().SelectMany(s => s.waves).ToList();
		// The boss comes alone from each cell on the tenth and the last wave.
		for (int i = 0; i < 18; i++)
			Assert.Equal(i == 9 || i == 17, spawned(level.waves[i]).Any(w => w.enemyPrototype.name == "ShineDog"));
		Assert.Equal(new[] { "ShineDogx1", "ShineDogx1" }, spawned(level.waves[17]).Select(w => w.enemyPrototype.name + "x" + w.timing.Count));
		System.Func<Wave, float> strength = g => spawned(g).Sum(w => w.HPBonus * w.enemyPrototype.HP * w.timing.Count);
		// Strength sums HPBonus × prototype HP × spawn count; group 16 must exceed four times
		// group 0.
		Assert.True(strength(level.waves[16]) > 4 * strength(level.waves[0]));
		// Some waves take part of their difficulty as a smaller reward.
		List<Wave> standard = level.waves.Where((g, i) => i != 9 && i != 17).SelectMany(spawned).ToList();
		// At least one such wave has a resourceBonus other than log base 1.7 of HPBonus + 1.
		Assert.Contains(standard, w => w.resourceBonus != Mathf.Log(w.HPBonus + 1, 1.7f));

		// The same seed, 3, must give the same string.
		Assert.Equal(first, GenerateNormalLevel(out level));
		level.StartLevel();
		Engine.Step(5);
		Assert.NotEmpty(Alive());

		// Prototypes rated far above the early waves: those waves bottom out at the lowest HP.
		GenerateNormalLevel(out level, 5);
		Assert.Equal(18, level.waves.Count);
		// With every prototype rated 5, all of the first group's waves sit at an HPBonus of 0.01.
		Assert.All(((WaveGroup)level.waves[0]).waves.Cast<WaveGroup>().SelectMany(s => s.waves), w => Assert.Equal(0.01f, w.HPBonus));

		// A destroyed level is not kept by the creator's static event.
		WeakReference destroyed = GeneratedLevel();
		Engine.Reset();
		GC.Collect();
		GC.WaitForPendingFinalizers();
		// After Reset clears the scene, nothing may still reach the level, the creator's static
		// event included.
		Assert.False(destroyed.IsAlive);
	}

	[Fact]
	public void LevelCreatorRecordsTheSecondsSinceTheFirstWaveStarted()
	{
		Engine.Reset();
		SpawnCell spawn = Spawn("Spawn");
		Enemy swarm = EnemyPrefab("Swarm", 10);
		Wave first = MakeWave(spawn, swarm, 0), second = MakeWave(spawn, swarm, 0);
		Level level = MakeLevel(new float[0]);
		LevelCreator creator = new GameObject("Creator").AddComponent<LevelCreator>();
		creator.level = level;
		creator.waveTypes = new List<Wave> { first, second };
		Engine.Step();

		first.StartWave();
		// No step runs between the two starts, so the 300 ms sleep must show up in the second time
		// as about 0.3 s.
		Thread.Sleep(300);
		second.StartWave();
		Assert.Equal(new[] { first, second }, level.waves);
		Assert.Equal(0f, level.timing[0]);
		Assert.InRange(level.timing[1], 0.29f, 1f);
	}

	[Fact]
	public void CountdownsShowTheNextWaveAndTheirButtonStartsTheLevel()
	{
		Engine.Reset();
		SpawnCell spawn = Spawn("Spawn");
		Enemy swarm = EnemyPrefab("Swarm", 20), bigRed = EnemyPrefab("Big Red", 100);
		swarm.GetComponent<EnemyResourceContents>().quantity = 4;
		Wave swarms = MakeWave(spawn, swarm, 0, 1, 2);
		swarms.HPBonus = 2;
		swarms.resourceBonus = 1.5f;
		// Entry 0 is a group of three swarms, with HP 20 × 2 = 40 and resources 4 × 1.5 = 6, plus
		// one Big Red. Entry 1, at 30 s, is two Big Reds.
		Level level = MakeLevel(new float[] { 0, 30 }, Group(swarms, MakeWave(spawn, bigRed, 0)), MakeWave(spawn, bigRed, 0, 1));
		Link(new List<SpawnCell> { spawn }, level);
		GameObject hud = new GameObject("HUD");
		GUIFixedLayoutList layouts = hud.AddComponent<GUIFixedLayoutList>();
		hud.AddComponent<ExpandableWaveCountDown>();
		GraphicWaveCountDown graphic = hud.AddComponent<GraphicWaveCountDown>();
		graphic.healthIcon = new Texture2D(10, 10) { name = "health" };
		graphic.manaIcon = new Texture2D(10, 10) { name = "mana" };
		Engine.Step(30);

		// Both countdowns draw the same heads label, hence two. The graphic body shows count 3,
		// the swarm icon, HP 40 and resources 6.
		Assert.Equal(2, Engine.Drawn.Count(l => l == "Label (10,0,250,25) Wave 1 of 2"));
		Assert.Contains("Label (0,0,30,15) 3", Engine.Drawn);
		Assert.Contains("Box (35,0,20,15) [SwarmIcon]", Engine.Drawn);
		Assert.Contains("Label (35,0,35,15) 40", Engine.Drawn);
		Assert.Contains("Label (35,0,30,15) 6", Engine.Drawn);
		Assert.Equal(2, Engine.Drawn.Count(l => l == "Button (275,10,80,25) Start Level"));
		Assert.Equal(3, layouts.Layouts.Count);
		Assert.Equal(graphic.layout, layouts.Layouts[1]);

		Gui.Click(100, 10); // the heads: the expandable one rolls its body out
		Engine.Step(30);
		Assert.Contains(Engine.Drawn, l => l.StartsWith("Label (10,25,250,") && l.EndsWith(") 3 Swarm HP: 40\n1 Big Red HP: 100\n"));

		// (300, 20) falls inside the Start Level button at (275, 10, 80, 25).
		Gui.Click(300, 20);
		Engine.Step();
		Assert.True(level.isStarted);
		// Once started, the heads show 30 seconds to the next entry, and both buttons are gone.
		Assert.Equal(2, Engine.Drawn.Count(l => l == "Label (10,0,250,25) Wave 1 of 2 in 30 seconds"));
		Assert.DoesNotContain(Engine.Drawn, l => l.EndsWith("Start Level"));

		// Past the last wave's start the heads keep its number, with no countdown, and the clock stops.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		// Console output is captured through the 30 s run past the last wave, so a logged
		// exception fails the test; the previous writer is put back in finally.
		Console.SetOut(output);
		try { Engine.Step(1500); }
		finally { Console.SetOut(console); }
		Assert.DoesNotContain("Exception", output.ToString());
		Assert.Equal(2, Engine.Drawn.Count(l => l == "Label (10,0,250,25) Wave 2 of 2"));
		// The expandable body now lists only wave 2, with the name pluralised as 2 Big Reds.
		Assert.Contains("Label (10,25,250,65) : \n2 Big Reds\nHP: 100", Engine.Drawn);
		Gui.Click(100, 10); // the graphic body rolls out with the single wave's line only
		Engine.Step(30);
		Assert.Contains("Box (35,0,20,15) [Big RedIcon]", Engine.Drawn);
		Assert.Contains("Label (0,0,30,15) 2", Engine.Drawn);
		Assert.DoesNotContain("Box (35,0,20,15) [SwarmIcon]", Engine.Drawn);
		float stopped = level.ElapsedTime;
		Engine.Step(10);
		// ElapsedTime stops advancing once the last wave is out.
		Assert.Equal(stopped, level.ElapsedTime);
	}
}
