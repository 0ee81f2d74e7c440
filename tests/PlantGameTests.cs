/*
 * Tests seed planting, growth by hormones, fruit harvest, cell inspection, the game screen, the
 * engine loader and the action inhibitor on a scene made by Build. Build joins a 4 × 3 HexGrid to
 * a spawn cell through an EngineLinkHandler and gives the player money, health, a fire seed and
 * three hormones. It also fills every Tower field of the TowerFactory with a prototype whose
 * growth stage follows its name. Tests act through the cell and tower function libraries, or
 * through mouse input that MouseOver, Press and Click turn from world or GUI points into screen
 * points. They then assert on towers, resource quantities, raised events and drawn GUI lines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlantGameTests
{
	// A plant level's scene: a 4 x 3 grid under a camera looking straight down, a spawn cell joined to
	// its first column with its base in the last, the engine (pathfinder, factory, both libraries),
	// the player's resources and the cell picking.
	class Scene
	{
		public Camera camera;
		public HexGrid grid;
		public SpawnCell spawn;
		public Pathfinder pathfinder;
		public TowerFactory factory;
		public CellFunctionLibrary cellLibrary;
		public TowerFunctionLibrary towerLibrary;
		public PlantPlayerResourceManager resources;
		public CellSelection selection;
		/// <summary>
		/// Cell(i, j) reads hexCells[i][j]. Build puts the base at Cell(3, 1) and links the spawn
		/// to Cell(0, 1).
		/// </summary>
		public HexCell Cell(int i, int j) { return grid.hexCells[i][j]; }
	}

	static T AddResource<T>(GameObject owner, string name, float quantity, float max) where T : Resource
	{
		T resource = owner.AddComponent<T>();
		resource.name = name;
		resource.initialQuantity = quantity;
		resource.maxQuantity = max;
		// The icon texture takes the resource's name, which is how drawn buttons such as "[Apple]"
		// are recognised.
		resource.icon = new Texture2D(32, 32) { name = name };
		return resource;
	}

	// A prefab tower whose growth stage follows its name (…Seed, …Stem, …Tree or tower, …BigTree).
	static Tower Prototype(string type)
	{
		GameObject go = Engine.Prefab(type);
		Tower tower = go.AddComponent<Tower>();
		tower.towerType = type;
		string t = type.ToLower();
		// bigtree is tested before tree because every name ending in bigtree also ends in tree. So
		// fireBigTree gives bigTree, tower gives tree, a name ending in stem gives stem, and
		// anything else gives seed.
		go.AddComponent<PlantTower>().growthStage = t.EndsWith("bigtree") ? GrowthStage.bigTree
			: t.EndsWith("tree") || t == "tower" ? GrowthStage.tree : t.EndsWith("stem") ? GrowthStage.stem : GrowthStage.seed;
		return tower;
	}

	static Scene Build()
	{
		Scene s = new Scene();
		GameObject cameraObject = new GameObject("Main Camera");
		// The camera hangs 200 above (54, 45) and looks straight down over the grid.
		cameraObject.transform.position = new Vector3(54, 200, 45);
		cameraObject.transform.rotation = Quaternion.Euler(90, 0, 0);
		s.camera = cameraObject.AddComponent<Camera>();
		s.grid = new GameObject("Grid").AddComponent<HexGrid>();
		s.grid.columns = 4;
		s.grid.rows = 3;
		s.spawn = new GameObject("Spawn").AddComponent<SpawnCell>();
		s.spawn.transform.position = new Vector3(-36, 0, 41);

		GameObject link = new GameObject("EngineLink");
		// Unity runs Awake on a component only once its object is active. The link is therefore
		// built while inactive and switched on after its lists are set, so the handler starts with
		// them filled.
		link.active = false;
		EngineLinkHandler handler = link.AddComponent<EngineLinkHandler>();
		handler.spawnCells = new List<SpawnCell> { s.spawn };
		handler.hexGrids = new List<HexGrid> { s.grid };
		handler.levels = new List<Level>();
		link.active = true;

		GameObject player = new GameObject("Player");
		s.resources = player.AddComponent<PlantPlayerResourceManager>();
		s.resources.money = AddResource<Resource>(player, "Money", 100, 1000);
		s.resources.health = AddResource<Resource>(player, "Health", 20, 20);
		s.resources.fireSeed = AddResource<Seed>(player, "Fire Seed", 1, 1);
		s.resources.auxins = AddResource<Hormone>(player, "Auxins", 1, 1);
		s.resources.gibberellins = AddResource<Hormone>(player, "Gibberellins", 1, 1);
		s.resources.ethylene = AddResource<Hormone>(player, "Ethylene", 1, 1);

		GameObject engine = new GameObject("PlantGameEngine");
		s.pathfinder = engine.AddComponent<Pathfinder>();
		s.factory = engine.AddComponent<TowerFactory>();
		s.factory.pathfinder = s.pathfinder;
		// Each public Tower field gets a prototype named after the field without its "Prototype"
		// suffix. For example, fireBigTreePrototype becomes a "fireBigTree" tower at the bigTree
		// stage.
		foreach (var field in typeof(TowerFactory).GetFields().Where(f => f.FieldType == typeof(Tower)))
			field.SetValue(s.factory, Prototype(field.Name.Replace("Prototype", "")));
		s.cellLibrary = engine.AddComponent<CellFunctionLibrary>();
		s.cellLibrary.towerFactory = s.factory;
		s.cellLibrary.enemyCollection = engine.AddComponent<ActiveEnemyCollection>();
		s.cellLibrary.resourceManager = s.resources;
		s.towerLibrary = engine.AddComponent<TowerFunctionLibrary>();
		s.towerLibrary.resourceManager = s.resources;
		s.towerLibrary.towerFactory = s.factory;

		s.selection = new GameObject("CellSelection").AddComponent<CellSelection>();
		s.selection.hexGrid = s.grid;
		// The grid builds its cells during these steps, so the base and the spawn's neighbour can
		// only be set afterwards.
		Engine.Step(2);
		s.spawn.baseCell = s.Cell(3, 1);
		s.spawn.neighbors.Add(s.Cell(0, 1));
		s.Cell(0, 1).neighbors.Add(s.spawn);
		return s;
	}

	static void MouseOver(Scene s, Vector3 world)
	{
		// Projects a world point to the screen and steps twice so hover handling sees the new
		// position.
		Vector3 p = CameraTests.ScreenPoint(s.camera, world);
		Engine.MoveMouse(p.x, p.y);
		Engine.Step(2);
	}

	// The inspection window (its camera and background) and the click that inspects a cell.
	static InspectionSelection Inspection(Scene s, GameObject ui)
	{
		InspectionWindow window = ui.AddComponent<InspectionWindow>();
		window.inspectionCamera = new GameObject("InspectionCamera").AddComponent<Camera>();
		window.background = new GameObject("Background");
		InspectionSelection inspection = ui.AddComponent<InspectionSelection>();
		inspection.inspectionWindow = window;
		inspection.cellSelectionController = s.selection;
		return inspection;
	}

	// A press and release at a point in GUI coordinates (origin top left).
	static void Press(float x, float y)
	{
		// Screen y grows upward, so GUI y becomes Screen.height - y. Two hover steps let the
		// screen react before the press.
		Engine.MoveMouse(x, Screen.height - y);
		Engine.Step(2);
		Engine.PressMouse(0);
		Engine.Step();
		Engine.ReleaseMouse(0);
		Engine.Step();
	}

	// The game screen: seed buttons at the top, the inhibitor keeping cell picking off while the
	// mouse is on the screen's controls, the message manager and a level of one wave.
	static PlantProtoUI GameScreen(Scene s)
	{
		GameObject ui = new GameObject("PlantProtoUI");
		PlantProtoUI screen = ui.AddComponent<PlantProtoUI>();
		screen.cellFunctionLibrary = s.cellLibrary;
		screen.towerFunctionLibrary = s.towerLibrary;
		screen.cellSelectionController = s.selection;
		screen.inspection = Inspection(s, ui);
		screen.inhibitor = ui.AddComponent<GameActionInhibitor>();
		// The inhibitor switches the cell selection object off while the mouse is over the
		// screen's controls.
		screen.inhibitor.controllers = new List<GameObject> { s.selection.gameObject };
		screen.inhibitor.objectsWithTextures = new List<GameObject>();
		screen.colliderSelectionController = ui.AddComponent<PlantColliderSelection>();
		screen.colliderSelectionController.actionInhibitor = screen.inhibitor;
		screen.manager = ui.AddComponent<UnobtrusiveMessageManager>();
		// The thorn button covers GUI x 300 to 340 and y 20 to 60.
		screen.thornLayout = new Rect(300, 20, 40, 40);
		screen.fireLayout = new Rect(350, 20, 40, 40);
		screen.level = new GameObject("Level").AddComponent<Level>();
		screen.level.baseType = "none";
		Wave wave = new GameObject("Wave").AddComponent<Wave>();
		wave.enemyPrototype = Engine.Prefab("Enemy").AddComponent<Enemy>();
		screen.level.waves = new List<Wave> { wave };
		// The level has one wave, timed at 0.
		screen.level.timing = new List<float> { 0 };
		return screen;
	}

	static void Click(Scene s, HexCell cell)
	{
		MouseOver(s, cell.transform.position);
		Engine.PressMouse(0);
		Engine.Step();
		Engine.ReleaseMouse(0);
		Engine.Step();
	}

	[Fact]
	public void SeedIsPlantedWithMoneyAndRefusedWithout()
	{
		Engine.Reset();
		Scene s = Build();
		List<HexCell> before = s.pathfinder.FindPathFrom(s.spawn, s.spawn.baseCell);
		// before[2] is a cell on the route, so a seed there forces a detour.
		HexCell cell = before[2];
		s.cellLibrary.CreateThornSeedTower(cell, null);

		// A thorn seed costs 10, so money goes from 100 to 90. The route held in validPaths now
		// goes around the new tower.
		Assert.Equal("thornSeed", cell.tower.towerType);
		Assert.Equal(90, s.resources.money.Quantity);
		List<HexCell> after = s.pathfinder.validPaths.GetPath(s.spawn, s.spawn.baseCell);
		Assert.NotNull(after);
		Assert.DoesNotContain(cell, after);

		HexCell refused = null;
		s.cellLibrary.InsufficientResourceAttempt += (c, e) => refused = c;
		// With only 5 money the seed is refused: InsufficientResourceAttempt gets the cell, no
		// tower is built and money stays at 5.
		s.resources.money.Quantity = 5;
		s.cellLibrary.CreateThornSeedTower(s.Cell(2, 2), null);
		Assert.Same(s.Cell(2, 2), refused);
		Assert.Null(s.Cell(2, 2).tower);
		Assert.Equal(5, s.resources.money.Quantity);
	}

	[Fact]
	public void FireSeedGrowsThroughGibberellinsAndAuxinsToTheBigTree()
	{
		Engine.Reset();
		Scene s = Build();
		s.resources.money.Quantity = 200;
		HexCell cell = s.Cell(2, 0);
		// Gibberellins cost 25, as in the fruit test below. So the seed's 10 and one use take 200
		// down to 165.
		s.cellLibrary.CreateSeedTower(cell, null);
		int applied = 0;
		s.towerLibrary.GibberellinsApplied += (t, e) => applied++;

		Tower seed = cell.tower;
		s.towerLibrary.ApplyGibberellins(cell, null);
		Engine.Step();
		// The seed tower is destroyed and replaced by a stem, and GibberellinsApplied is raised
		// once.
		Assert.False(seed);
		Assert.Equal("stem", cell.tower.towerType);
		Assert.Equal(1, applied);
		Assert.Equal(165, s.resources.money.Quantity);

		// Each auxins use costs 50: stem to tower leaves 115, and tower to fireBigTree leaves 65.
		s.towerLibrary.ApplyAuxins(cell, null);
		Engine.Step();
		Assert.Equal("tower", cell.tower.towerType);
		Assert.Equal(115, s.resources.money.Quantity);

		s.towerLibrary.ApplyAuxins(cell, null);
		Engine.Step();
		Assert.Equal("fireBigTree", cell.tower.towerType);
		Assert.Equal(GrowthStage.bigTree, cell.tower.GetComponent<PlantTower>().growthStage);
		Assert.Equal(65, s.resources.money.Quantity);
		// Only one object with a Tower remains, so each stage replaced the one before it.
		Assert.Single(Engine.Scene, go => go.GetComponent<Tower>() != null);
	}

	[Fact]
	public void FruitOfABigTreeIsHarvestedByEthyleneIntoItsResource()
	{
		Engine.Reset();
		Scene s = Build();
		Resource apples = AddResource<Resource>(new GameObject("Apples"), "Apple", 0, 3);
		PlantTower bigTree = s.factory.fireBigTreePrototype.GetComponent<PlantTower>();
		GameObject point = Engine.Prefab("FruitPoint");
		// The spawn point sits 30 above the big tree prototype, so fruit appears 30 above the
		// cell.
		point.transform.parent = bigTree.transform;
		point.transform.localPosition = new Vector3(0, 30, 0);
		bigTree.floatingFruitSpawnPoint = point.transform;
		GameObject apple = Engine.Prefab("Apple");
		apple.AddComponent<SphereCollider>().radius = 4;
		bigTree.floatingFruitPrototype = apple.AddComponent<FloatingFruit>();
		bigTree.floatingFruitPrototype.resource = apples;

		GameActionInhibitor inhibitor = new GameObject("Inhibitor").AddComponent<GameActionInhibitor>();
		inhibitor.controllers = new List<GameObject>();
		inhibitor.objectsWithTextures = new List<GameObject>();
		PlantColliderSelection picking = new GameObject("ColliderSelection").AddComponent<PlantColliderSelection>();
		picking.actionInhibitor = inhibitor;
		// With Ethylene chosen, a press on a fruit's collider harvests it.
		picking.selectedAction = "Ethylene";
		HexCell cell = s.Cell(1, 1);
		s.factory.CreateTowerOfType(s.factory.fireBigTreePrototype, cell);
		Engine.Step();
		// Gibberellins on a big tree give it an active fruit and cost 25: 100 − 25 = 75.
		s.towerLibrary.ApplyGibberellins(cell, null);
		FloatingFruit fruit = cell.tower.GetComponent<PlantTower>().activeFruit;
		Assert.Equal(cell.transform.position + new Vector3(0, 30, 0), fruit.transform.position);
		Assert.Equal(75, s.resources.money.Quantity);

		MouseOver(s, fruit.transform.position);
		// The press harvests the fruit: one apple is added and the fruit object is destroyed.
		Engine.PressMouse(0);
		Engine.Step();
		Assert.True(fruit.hasBeenHarvested);
		Assert.Equal(1, apples.Quantity);
		Assert.False(fruit);

		// A stack shows an icon for each whole apple.
		ResourceStackDisplay stack = new GameObject("Stack").AddComponent<ResourceStackDisplay>();
		stack.resourcesToDisplay = new List<Resource> { apples };
		stack.startingLayout = new Rect(10, 10, 40, 40);
		// 2.5 apples show two icons, one for each whole apple, placed 40 apart to match the
		// layout's width.
		apples.Quantity = 2.5f;
		Engine.Step();
		Assert.Equal(new[] { "Button (10,10,40,40) [Apple]", "Button (50,10,40,40) [Apple]" }, Engine.Drawn.Where(l => l.EndsWith("[Apple]")));
	}

	[Fact]
	public void ClickedCellIsInspectedAndItsActionButtonPlantsASeed()
	{
		Engine.Reset();
		Scene s = Build();
		CellInspectionItem prototype = Engine.Prefab("CellInspection").AddComponent<CellInspectionItem>();
		prototype.labels = new List<string> { "Soil" };
		prototype.values = new List<string> { "Loam" };
		prototype.icons = new List<Texture2D> { new Texture2D(32, 32) { name = "fire" }, new Texture2D(32, 32) { name = "ice" } };
		// The inspection camera is placed at the cell plus this offset and turned to face the
		// cell.
		prototype.inspectionCameraPositionOffset = new Vector3(0, 40, -60);
		prototype.library = s.cellLibrary;
		GameObject ui = new GameObject("InspectionUI");
		ui.AddComponent<InspectionItemCreator>().cellInspectionPrototype = prototype;
		InspectionWindow window = Inspection(s, ui).inspectionWindow;
		// actionBarLocation is given as screen fractions. The press at 0.91 of the width and 0.8
		// of the height lands on a button that plants a seed.
		window.actionBarLocation = new Vector3(0.9f, 0.8f, 0);
		Engine.Step();

		HexCell cell = s.Cell(2, 1);
		Click(s, cell);
		Engine.Step();
		Assert.Same(cell.GetComponent<CellInspectionItem>(), window.activeItem);
		// The text joins each label and its value as "label: value" followed by a newline.
		Assert.Equal("Soil: Loam\n", window.guiText.text);
		Assert.True(window.background.active);
		Transform eye = window.inspectionCamera.transform;
		Assert.Equal(cell.transform.position + new Vector3(0, 40, -60), eye.position);
		Assert.True(Vector3.Dot(eye.forward, new Vector3(0, -40, 60).normalized) > 0.999f);
		// Each icon of the prototype is shown once as a GUI texture.
		Assert.Equal(new[] { "fire", "ice" }, Engine.Scene.Select(go => go.guiTexture).Where(t => t != null).Select(t => t.texture.name).Distinct());

		Engine.MoveMouse(0.91f * Screen.width, 0.8f * Screen.height);
		Engine.PressMouse(0);
		Engine.Step();
		Assert.Equal("seed", cell.tower.towerType);
		// The seed costs 10, leaving 90.
		Assert.Equal(90, s.resources.money.Quantity);
	}

	[Fact]
	public void GameScreenArmsTheThornSeedForACellClickAndStartsTheLevel()
	{
		Engine.Reset();
		Scene s = Build();
		PlantProtoUI screen = GameScreen(s);
		// GUI (320, 40) is over the thorn button. Its cost is drawn, and the inhibitor has
		// switched cell selection off.
		Engine.MoveMouse(320, Screen.height - 40);
		Engine.Step(2);
		Assert.Contains("Label (305,455,160,20) Cost: $10", Engine.Drawn);
		Assert.False(s.selection.gameObject.active);

		// Pressing the thorn button arms it, so the next cell click plants a thorn seed for 10.
		Press(320, 40);
		HexCell cell = s.Cell(1, 2);
		Click(s, cell);
		Assert.Equal("thornSeed", cell.tower.towerType);
		Assert.Equal(90, s.resources.money.Quantity);

		// The button at GUI (70, 11) starts the level.
		Press(70, 11);
		Assert.True(screen.level.isStarted);

		// Inspect chosen alone runs once a click.
		Press(70, 240);
		Assert.Single(s.selection.ClickAction.GetInvocationList());
	}

	[Fact]
	public void EngineLoaderMarksTheLevelsReadyAndSwitchesItsObjectsOn()
	{
		Engine.Reset();
		// Registers the two levels. The builder records the object made when PlantGameEngine is
		// loaded.
		Engine.Levels.Add("PlantLevel");
		Engine.Levels.Add("PlantGameEngine");
		GameObject engineObject = null;
		Engine.LevelBuilders["PlantGameEngine"] = () => engineObject = new GameObject("PlantGameEngine");
		Level level = new GameObject("Level").AddComponent<Level>();
		// The level starts not ready and is the only active level, so it is the one the loader
		// must mark.
		level.engineReady = false;
		level.baseType = "base";
		level.waves = new List<Wave>();
		Level.activeLevels = new List<Level> { level };
		GameObject hud = new GameObject("HUD");
		hud.active = false;
		PlantEngineLoader loader = new GameObject("Loader").AddComponent<PlantEngineLoader>();
		loader.objectsToActivate = new List<GameObject> { hud };

		// Within two steps the loader marks the level ready, switches the HUD on, loads the engine
		// level and destroys itself, while the level survives.
		Engine.Step(2);
		Assert.True(level.engineReady);
		Assert.True(hud.active);
		Assert.NotNull(engineObject);
		Assert.True(level);
		Assert.False(loader);
	}

	[Fact]
	public void HormonesOnAnEmptyCellRaiseTheirEventAndChargeNothing()
	{
		Engine.Reset();
		Scene s = Build();
		int raised = 0;
		// Each hormone on an empty cell raises HormoneOnEmptyCellAttempt once and charges nothing:
		// three events, and money is still 100.
		s.towerLibrary.HormoneOnEmptyCellAttempt += (t, e) => raised++;
		s.towerLibrary.ApplyGibberellins(s.Cell(1, 0), null);
		s.towerLibrary.ApplyAuxins(s.Cell(1, 0), null);
		s.towerLibrary.ApplyEthylene(s.Cell(1, 0), null);
		Assert.Equal(3, raised);
		Assert.Equal(100, s.resources.money.Quantity);
	}

	[Fact]
	public void InhibitorTurnsItsControllersOffOnlyWhileAConditionHolds()
	{
		Engine.Reset();
		GameObject controller = new GameObject("Controller");
		GameActionInhibitor inhibitor = new GameObject("Inhibitor").AddComponent<GameActionInhibitor>();
		inhibitor.controllers = new List<GameObject> { controller };
		inhibitor.objectsWithTextures = new List<GameObject>();
		bool holds = false;
		// The inhibitor rechecks its conditions each step. The controller is switched off while
		// the condition holds and back on once it no longer does.
		inhibitor.conditions.Add(() => holds);
		Engine.Step();
		Assert.True(controller.active);
		holds = true;
		Engine.Step();
		Assert.False(controller.active);
		holds = false;
		Engine.Step();
		Assert.True(controller.active);
	}
}
