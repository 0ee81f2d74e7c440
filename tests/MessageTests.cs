/*
 * Runs the message manager, the conditional message handler, the tutorial and ConditionalAction
 * under the Engine harness, then checks the GUI calls recorded in Engine.Drawn. Each test resets
 * the engine, builds its objects and steps once so they start. It then alternates steps with
 * simulated clicks and mouse moves, and asserts on drawn lines, scene objects and component
 * fields. Drawn lines read "Kind (x,y,w,h) text", so position and size are checked through exact
 * rectangles.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MessageTests
{
	/// <summary>
	/// Steps one frame so the manager has started before any message is added to it.
	/// </summary>
	static UnobtrusiveMessageManager Manager()
	{
		UnobtrusiveMessageManager manager = new GameObject("Messages").AddComponent<UnobtrusiveMessageManager>();
		Engine.Step();
		return manager;
	}

	[Fact]
	public void MessagesStackRollInMoveUpWhenOneIsClosedAndOpenTheirBody()
	{
		Engine.Reset();
		UnobtrusiveMessageManager manager = Manager();
		manager.AddMessage("One", "first body", false);
		manager.AddMessage("Two", "second body", false);
		manager.AddMessage("Three", "third body", false);
		Engine.Step();
		// One step after adding, the first title is drawn, but not yet in its resting rectangle at
		// y 5, so it is still rolling in.
		Assert.Contains(Engine.Drawn, line => line.EndsWith(" One") && !line.StartsWith("Label (10,5,"));
		Engine.Step(30);
		// After 30 more steps the titles rest in a stack 30 apart, at y 5, 35 and 65, each 25 high
		// and 250 wide.
		Assert.Contains("Label (10,5,250,25) One", Engine.Drawn);
		Assert.Contains("Label (10,35,250,25) Two", Engine.Drawn);
		Assert.Contains("Label (10,65,250,25) Three", Engine.Drawn);
		// Bodies stay hidden until a title is clicked.
		Assert.DoesNotContain("Label (10,90,250,50) third body", Engine.Drawn);
		// MoveMouse takes screen coordinates with y up, so Screen.height - 70 is GUI y 70, inside
		// the third title (65 to 90). GUI y 100 is below every message.
		Engine.MoveMouse(100, Screen.height - 70);
		Assert.True(manager.MouseIsOverMessage());
		Engine.MoveMouse(100, Screen.height - 100);
		Assert.False(manager.MouseIsOverMessage());

		// A click at x 250, at the right end of the second title (x 10 to 260, y 35 to 60), closes
		// that message. Its label goes, Three moves up to y 35 and the "Message Two" object leaves
		// the scene.
		Gui.Click(250, 45);
		Engine.Step(30);
		Assert.DoesNotContain(Engine.Drawn, line => line.EndsWith(" Two"));
		Assert.Contains("Label (10,35,250,25) Three", Engine.Drawn);
		Assert.DoesNotContain(Engine.Scene, go => go.name == "Message Two");

		// A click further left on the same row opens the body of the message now there. The body
		// sits under the title at y 60 and is 50 high, so the box spans both: 25 + 50 = 75.
		Gui.Click(100, 45);
		Engine.Step(30);
		Assert.Contains("Label (10,60,250,50) third body", Engine.Drawn);
		Assert.Contains("Box (10,35,250,75) ", Engine.Drawn);
	}

	// A spawn cell, a cell between, and the base: building on the cell between blocks the path.
	static HexCell BlockableCell(out DiffusionCellFunctionLibrary library)
	{
		SpawnCell spawn = new GameObject("Spawn").AddComponent<SpawnCell>();
		HexCell middle = new GameObject("Middle").AddComponent<HexCell>();
		HexCell baseCell = new GameObject("Base").AddComponent<HexCell>();
		middle.transform.position = new Vector3(10, 0, 0);
		baseCell.transform.position = new Vector3(20, 0, 0);
		spawn.neighbors.Add(middle);
		middle.neighbors.AddRange(new[] { spawn, baseCell });
		baseCell.neighbors.Add(middle);
		spawn.baseCell = baseCell;

		// The factory gets its own Pathfinder. spawnCells gives the library the spawn whose route
		// to the base a placement on the middle cell is checked against.
		TowerFactory factory = new GameObject("Factory").AddComponent<TowerFactory>();
		factory.pathfinder = factory.gameObject.AddComponent<Pathfinder>();
		library = new GameObject("Cell Functions").AddComponent<DiffusionCellFunctionLibrary>();
		library.towerFactory = factory;
		library.spawnCells = new List<SpawnCell> { spawn };
		return middle;
	}

	[Fact]
	public void ABlockedPlacementShowsItsMessageForTwoSecondsUnlessItsBodyIsOpened()
	{
		Engine.Reset();
		DiffusionCellFunctionLibrary library;
		HexCell middle = BlockableCell(out library);
		UnobtrusiveMessageManager manager = Manager();
		CondtionalMessageHandler handler = new GameObject("Handler").AddComponent<CondtionalMessageHandler>();
		handler.manager = manager;
		handler.cellFunctions = library;
		// One step lets the handler start with its manager and library already assigned.
		Engine.Step();
		Tower tower = Engine.Prefab("Tower").AddComponent<Tower>();

		// The build is refused, so the middle cell keeps no tower and the handler's title appears
		// in the top slot.
		library.BuildTowerOfType(tower, middle);
		Engine.Step(30);
		Assert.Null(middle.tower);
		Assert.Contains("Label (10,5,250,25) Action would block path", Engine.Drawn);
		// 30 + 105 = 135 steps after the build, the message has closed by itself.
		Engine.Step(105);
		Assert.DoesNotContain(Engine.Drawn, line => line.EndsWith("Action would block path"));

		library.BuildTowerOfType(tower, middle);
		Engine.Step(30);
		// GUI (100, 15) lies inside the title (y 5 to 30) and opens its body. With the body open,
		// the message is still shown 130 steps after the build, and its body line ends with the
		// handler's blockingMessageBody.
		Gui.Click(100, 15);
		Engine.Step(100);
		Assert.Contains("Label (10,5,250,25) Action would block path", Engine.Drawn);
		Assert.Contains(Engine.Drawn, line => line.EndsWith(handler.blockingMessageBody));
	}

	/// <summary>
	/// Builds a prefab tower of the given type whose PlantTower starts at the given growth stage.
	/// </summary>
	static Tower Prototype(string type, GrowthStage stage)
	{
		GameObject prefab = Engine.Prefab(type);
		prefab.AddComponent<PlantTower>().growthStage = stage;
		Tower tower = prefab.AddComponent<Tower>();
		tower.towerType = type;
		return tower;
	}

	/// <summary>
	/// Each wave lives on the level's object and has one enemy prototype and a single timing entry
	/// of 1000.
	/// </summary>
	static Wave WaveOf(Level level)
	{
		Wave wave = level.gameObject.AddComponent<Wave>();
		wave.enemyPrototype = Engine.Prefab("Enemy").AddComponent<Enemy>();
		wave.timing.Add(1000);
		return wave;
	}

	[Fact]
	public void TheTutorialWelcomesStartsTheLevelAndClosesTheGibberellinsStepAfterFiveUses()
	{
		Engine.Reset();
		// A tutorial destroyed before the others exist takes nothing from them.
		TutorialMessages gone = new GameObject("Gone").AddComponent<TutorialMessages>();
		Engine.Step();
		Object.Destroy(gone.gameObject);
		Engine.Step();
		MaxCamera camera = new GameObject("Camera").AddComponent<MaxCamera>();
		MaxCameraState startingState = new GameObject("Starting View").AddComponent<MaxCameraState>();
		startingState.xDeg = 45;
		new GameObject("Messages").AddComponent<UnobtrusiveMessageManager>();
		Resource money = new GameObject("Money").AddComponent<Resource>();
		money.initialQuantity = money.maxQuantity = 1000;
		TowerFactory factory = new GameObject("Factory").AddComponent<TowerFactory>();
		factory.iceSeedPrototype = Prototype("Ice Seed", GrowthStage.seed);
		factory.iceStemPrototype = Prototype("Ice Stem", GrowthStage.stem);
		TowerFunctionLibrary library = new GameObject("Tower Functions").AddComponent<TowerFunctionLibrary>();
		library.towerFactory = factory;
		library.resourceManager = library.gameObject.AddComponent<PlantPlayerResourceManager>();
		library.resourceManager.money = money;
		Level level = new GameObject("Level").AddComponent<Level>();
		level.baseType = "Base";
		// Waves are timed at 0, 1000 and 2000. WaveCount is expected at 1 while the gibberellins
		// step is open and at 2 once it closes.
		level.waves = new List<Wave> { WaveOf(level), WaveOf(level), WaveOf(level) };
		level.timing = new List<float> { 0, 1000, 2000 };
		TutorialMessages tutorial = new GameObject("Tutorial").AddComponent<TutorialMessages>();
		tutorial.level = level;
		tutorial.startingState = startingState;
		tutorial.welcomeMessage = tutorial.gameObject.AddComponent<NarratedMessage>();
		tutorial.gibberellinsMessage = tutorial.gameObject.AddComponent<NarratedMessage>();
		tutorial.firstWaveSuccessMessage = tutorial.gameObject.AddComponent<NarratedMessage>();
		tutorial.auxinsMessage = tutorial.gameObject.AddComponent<NarratedMessage>();
		List<HexCell> seeds = new List<HexCell>();
		// Five ice seeds are planted through the factory, one for each gibberellins use the
		// tutorial step waits for.
		for (int i = 0; i < 5; i++)
		{
			seeds.Add(new GameObject("Cell").AddComponent<HexCell>());
			factory.CreateTowerOfType(factory.iceSeedPrototype, seeds[i]);
		}

		// By now the welcome is drawn, the level has started and the camera has taken xDeg 45 from
		// the starting view. The tutorial destroyed earlier still holds null for every reference.
		Engine.Step(30);
		Assert.True(gone.maxCamera is null && gone.towerFunctionLibrary is null && gone.manager is null);
		Assert.Contains("Label (10,5,250,25) Welcome!", Engine.Drawn);
		Assert.True(level.isStarted);
		Assert.Equal(45, camera.xDeg);

		// A click at x 245 on the welcome's title row closes it, and the gibberellins step takes
		// the top slot.
		Gui.Click(245, 15);
		Engine.Step(30);
		Assert.DoesNotContain(Engine.Drawn, line => line.EndsWith("Welcome!"));
		Assert.Contains("Label (10,5,250,25) Add Gibberellins to Five Seeds", Engine.Drawn);
		// Four uses leave the step open and the level at its first wave.
		for (int i = 0; i < 4; i++) library.ApplyGibberellins(seeds[i], null);
		Engine.Step(30);
		Assert.Contains("Label (10,5,250,25) Add Gibberellins to Five Seeds", Engine.Drawn);
		Assert.Equal(1, level.WaveCount);

		// The fifth use turns seed 4 into an ice stem, closes the step and brings in the second
		// wave.
		library.ApplyGibberellins(seeds[4], null);
		Engine.Step(30);
		Assert.DoesNotContain(Engine.Drawn, line => line.Contains("Gibberellins"));
		Assert.Equal(2, level.WaveCount);
		Assert.Equal("Ice Stem(Clone)", seeds[4].tower.name);
	}

	[Fact]
	public void AConditionalActionWithoutAConditionNeverRunsByItself()
	{
		Engine.Reset();
		// With no Condition handler attached, Check never fires Action, while Run fires it
		// directly.
		ConditionalAction action = new ConditionalAction();
		int runs = 0;
		action.Action += delegate { runs++; };
		action.Check();
		action.Check();
		Assert.Equal(0, runs);
		action.Run();
		Assert.Equal(1, runs);
	}

	[Fact]
	public void AConditionalActionRunsOnceWhenAllItsConditionsHold()
	{
		Engine.Reset();
		ConditionalAction action = new ConditionalAction();
		bool first = false, second = false;
		int runs = 0;
		List<ConditionalAction> changes = new List<ConditionalAction>();
		// Both conditions must hold, so a Check while only the first is true does nothing.
		action.Condition += () => first;
		action.Condition += () => second;
		action.Action += delegate { runs++; };
		action.StatusChange += changes.Add;

		first = true;
		action.Check();
		Assert.Equal(0, runs);
		second = true;
		// The second Check after the action has run does not run it again. StatusChange was raised
		// once, with the action itself.
		action.Check();
		action.Check();
		Assert.Equal(1, runs);
		Assert.Equal(new[] { action }, changes);
	}
}
