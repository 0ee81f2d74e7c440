/*
 * Drives a small tower-defence level through Engine frames with simulated keys, mouse moves and
 * clicks, then checks scene objects, resources and Engine.Drawn, the per-frame log of GUI controls
 * written as kind, rect and text. Each test first calls BuildLevel, or BuildBar, which calls it
 * and adds the action bar, so the fields below hold that test's objects. Prototype and Mode make
 * tower prefabs whose prices draw on the gold field, so gold has to exist before the factory is
 * filled. MouseOver(HexCell) projects a cell through the top-down camera with
 * CameraTests.ScreenPoint, and Drawn together with MouseOver(Rect) lets a test point at a control
 * it saw drawn.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class ActionBarTests
{
	/// <summary>
	/// Filled by BuildLevel at the start of each test and read by the helpers and asserts that
	/// follow.
	/// </summary>
	LinkedGrid grid;
	Camera eye;
	CellSelection selection;
	Resource gold;
	Level level;
	DiffusionTowerFactory factory;
	DiffusionCellFunctionLibrary cells;
	SarnathInspectionWindow window;
	TowerPreviewManager previews;

	// An action-bar level: a 5 × 5 grid between a spawn and a base seen from above, cell picking,
	// gold, the factory's prototypes, the cell functions that build, the inspection window (with
	// its preview, attribute and description parts) and the tower preview.
	void BuildLevel()
	{
		// Engine.Reset clears the scene. The static grid list and the static WaveComplete event
		// are also cleared here, so grids and wave handlers from an earlier test play no part.
		Engine.Reset();
		HexGrid.activeGrids.Clear();
		Level.WaveComplete = null;
		SpawnCell spawn = new GameObject("spawn").AddComponent<SpawnCell>();
		spawn.gameObject.AddComponent<HexCellView>();
		spawn.transform.position = new Vector3(-36, 0, 104);
		HexCell baseCell = new GameObject("base").AddComponent<HexCell>();
		baseCell.gameObject.AddComponent<HexCellView>();
		baseCell.transform.position = new Vector3(180, 0, 104);
		spawn.baseCell = baseCell;
		grid = new GameObject("grid").AddComponent<LinkedGrid>();
		grid.columns = grid.rows = 5;
		grid.externalCells = new List<HexCell> { spawn, baseCell };
		grid.linkedCellIndex = new List<Vector2> { new Vector2(0, 2), new Vector2(4, 2) };
		Pathfinder finder = new GameObject("pathfinder").AddComponent<Pathfinder>();
		eye = new GameObject("camera").AddComponent<Camera>();
		// The camera is 300 straight above x 72, z 104, which is the midpoint of spawn (x −36) and
		// base (x 180): (−36 + 180) / 2 = 72. Cells on the ground therefore lie 300 in front of
		// it, which gives ScreenPoint the positive depth it divides by.
		eye.transform.position = new Vector3(72, 300, 104);
		eye.transform.rotation = Quaternion.Euler(90, 0, 0);
		selection = new GameObject("selection").AddComponent<CellSelection>();
		selection.hexGrid = grid;
		level = new GameObject("level").AddComponent<Level>();
		Level.activeLevels = new List<Level> { level };
		gold = new GameObject("gold").AddComponent<Resource>();
		// Gold starts full at 1000. The tower tests count down from here, so one 100 build leaves
		// 900.
		gold.initialQuantity = gold.maxQuantity = 1000;

		// Every prototype below costs 100 gold, priced through Prototype from the gold field set
		// just above.
		factory = new GameObject("factory").AddComponent<DiffusionTowerFactory>();
		factory.pathfinder = finder;
		factory.watchTower = Prototype("watch", 100);
		factory.churchTower = Prototype("church", 100);
		factory.wizardTower = Prototype("wizard", 100);
		factory.housesTower = Prototype("houses", 100);
		factory.stoneHenge = Prototype("stoneHenge", 100);
		// Only the watch prototype gets an upgrade link, to a single target: watch II at 50 gold.
		// The upgrade test pays exactly that (900 → 850).
		TowerUpgradeLink link = factory.watchTower.gameObject.AddComponent<TowerUpgradeLink>();
		link.tower = factory.watchTower;
		link.upgradePrototypes = new List<Tower> { Prototype("watch II", 50) };
		RoadBuilder road = new GameObject("road builder").AddComponent<RoadBuilder>();
		road.pathFinder = finder;
		road.spawnCell = spawn;
		road.treeManager = new GameObject("trees").AddComponent<TreeManager>();
		road.treeManager.grid = grid;
		cells = new GameObject("cells").AddComponent<DiffusionCellFunctionLibrary>();
		cells.towerFactory = factory;
		cells.enemyCollection = new GameObject("enemies").AddComponent<ActiveEnemyCollection>();
		cells.spawnCells = new List<SpawnCell> { spawn };
		cells.builder = road;

		GameObject inspection = new GameObject("inspection");
		window = inspection.AddComponent<SarnathInspectionWindow>();
		inspection.AddComponent<ActionPreview>();
		inspection.AddComponent<TowerAttributesWindow>();
		inspection.AddComponent<DescriptionWindow>();
		previews = new GameObject("previews").AddComponent<TowerPreviewManager>();
		previews.cellSelection = selection;
		// Two frames run before the test goes on. The tests read grid.hexCells straight
		// afterwards, so the grid's cells must be built by then.
		Engine.Step(2);
	}

	/// <summary>
	/// Filled only by BuildBar.
	/// </summary>
	SarnathActionBar bar;
	SarnathProjectileLibrary library;

	// The bar of the level with what its slots call: two cell abilities, quad damage, mana
	// fusion, the speed controller with its in-game menu, health and essence, and the projectile
	// library, ambiance and sound that quad damage uses.
	void BuildBar()
	{
		// The bar's fields point at the level's factory, selection, cell functions, previews and
		// window, so the level is built first.
		BuildLevel();
		Resource health = new GameObject("health").AddComponent<Resource>();
		Resource essence = new GameObject("essence").AddComponent<Resource>();
		// Health and essence start full at 100. Each ability made below costs 10 essence, so one
		// quad damage leaves 90.
		health.initialQuantity = health.maxQuantity = essence.initialQuantity = essence.maxQuantity = 100;
		bar = new GameObject("bar").AddComponent<SarnathActionBar>();
		bar.factory = factory;
		bar.controller = selection;
		bar.cellFunctions = cells;
		bar.previewManager = previews;
		bar.inspectionWindow = window;
		bar.health = health;
		bar.essence = essence;
		bar.scorchedEarthAbility = Ability<TargetedAbility>("scorched earth", essence);
		bar.knockbackTargetedAbility = Ability<TargetedAbility>("knockback", essence);
		bar.quadDamageAbility = Ability<QuadDamage>("quad damage", essence);
		// A duration of 1 lets the quad-damage test see the effect run out within the 55 frames it
		// steps.
		bar.quadDamageAbility.duration = 1;
		bar.manaFusionAbility = Ability<ManaFusion>("mana fusion", essence);
		bar.gameSpeedController = new GameObject("speed").AddComponent<GameSpeedController>();
		bar.gameSpeedController.inGameMenu = new GameObject("menu").AddComponent<SarnathInGameMenu>();
		bar.gameSpeedController.inGameMenu.gameObject.active = false;

		// GetFields yields the library's public fields. Each field whose type derives from
		// MonoBehaviour gets a prefab named after the field, carrying a component of exactly that
		// type, so library.sniperII sits on a prefab called sniperII. Fields of any other type are
		// left untouched.
		library = new GameObject("projectiles").AddComponent<SarnathProjectileLibrary>();
		// Every tier of every family: a prefab with damage 5.
		foreach (var field in typeof(SarnathProjectileLibrary).GetFields().Where(f => typeof(MonoBehaviour).IsAssignableFrom(f.FieldType)))
			field.SetValue(library, Engine.Prefab(field.Name).AddComponent(field.FieldType));
		eye.gameObject.AddComponent<Skybox>().material = new Material(Shader.Find("Skybox"));
		AmbianceManager ambiance = new GameObject("ambiance").AddComponent<AmbianceManager>();
		ambiance.mainLight = new GameObject("sun").AddComponent<Light>();
		GameObject sound = new GameObject("sound");
		sound.AddComponent<AudioSource>();
		sound.AddComponent<SoundController>();
		Engine.Step(60);
	}

	/// <summary>
	/// Every ability is built the same way: a description whose user-facing name is the given name,
	/// a cost of 10 from the given resource, and its own projectile prefab named "&lt;name&gt;
	/// blast". The constraint admits QuadDamage and ManaFusion, so both derive from
	/// TargetedAbility. The bonus test passes gold as the resource.
	/// </summary>
	static T Ability<T>(string name, Resource essence) where T : TargetedAbility
	{
		GameObject go = new GameObject(name);
		go.AddComponent<TargetedActionDescription>().userFacingName = name;
		T ability = go.AddComponent<T>();
		ability.resource = essence;
		ability.cost = 10;
		ability.projectile = Engine.Prefab(name + " blast").AddComponent<ProjectileBase>();
		return ability;
	}

	/// <summary>
	/// The key is down for exactly one frame and is released without a further step, so the next
	/// Step sees it up.
	/// </summary>
	static void Key(KeyCode key)
	{
		Engine.PressKey(key);
		Engine.Step();
		Engine.ReleaseKey(key);
	}

	// A tower prototype as the level's prefabs hold it: tower, cost, look (mesh, walls) and two
	// firing modes, "standard" (damage 10, cooldown 0.5, range 3) and "sniper" (40, 2, 8).
	Tower Prototype(string type, float cost)
	{
		// The watch, church, wizard, houses and stoneHenge prototypes all come from here, each
		// priced in gold. The walls sit on a child object, and its one Walls component is
		// referenced by both the tower and its material handler. The body renderer gets two
		// material slots, both empty.
		GameObject go = Engine.Prefab(type);
		Tower tower = go.AddComponent<Tower>();
		tower.towerType = type;
		TowerCost price = go.AddComponent<TowerCost>();
		price.cost = cost;
		price.resource = gold;
		GameObject walls = new GameObject("walls");
		walls.transform.parent = go.transform;
		TowerMaterialHandler look = go.AddComponent<TowerMaterialHandler>();
		look.towerMeshRenderer = go.AddComponent<MeshRenderer>();
		look.towerMeshRenderer.materials = new Material[2];
		look.wallRenderer = walls.AddComponent<MeshRenderer>();
		look.walls = tower.walls = walls.AddComponent<Walls>();
		TowerModeManager modes = go.AddComponent<TowerModeManager>();
		// Order matters here: index 0 is standard and index 1 is sniper. These are the indices
		// that ToggleMode, startingModeIndex and the toolbar tests check.
		modes.firingModes.Add(Mode(go, "standard", 10, 0.5f, 3));
		modes.firingModes.Add(Mode(go, "sniper", 40, 2, 8));
		// The prefab's fields hold its current mode and each mode's tower.
		modes.currentMode = modes.firingModes[0];
		foreach (FiringMode mode in modes.firingModes) mode.tower = tower;
		return tower;
	}

	// A mode's icon is one asset, shared by the prototypes that have that mode.
	readonly Dictionary<string, Texture2D> icons = new Dictionary<string, Texture2D>();

	/// <summary>
	/// Each mode is a child of its tower, fires tracking projectiles, and has its own projectile
	/// prefab named "&lt;mode&gt; shot" plus a child range sphere. Tests tell modes apart by that
	/// projectile name or by the icon's name.
	/// </summary>
	FiringMode Mode(GameObject tower, string name, float damage, float coolDown, float range)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = tower.transform;
		FiringMode mode = go.AddComponent<FiringMode>();
		mode.firingType = FiringMode.FiringType.TrackingProjectile;
		// The first prototype to ask for a mode name creates its 32 × 32 icon, and later
		// prototypes get the same texture. That is why the upgraded tower's icon still reads
		// "sniper".
		if (!icons.ContainsKey(name)) icons[name] = new Texture2D(32, 32) { name = name };
		mode.icon = icons[name];
		mode.projectile = Engine.Prefab(name + " shot").AddComponent<TrackingProjectile>();
		mode.projectile.damageToDeal = damage;
		mode.coolDown = coolDown;
		GameObject sphere = new GameObject(name + " range");
		sphere.transform.parent = go.transform;
		sphere.AddComponent<MeshFilter>();
		mode.rangeSphere = sphere.AddComponent<RangeSphere>();
		mode.rangeSphere.range = range;
		return mode;
	}

	/// <summary>
	/// Projects the cell's centre to screen pixels through the level camera and moves the mouse
	/// there. One frame lets the selection pick the hovered cell.
	/// </summary>
	void MouseOver(HexCell cell)
	{
		Vector3 screen = CameraTests.ScreenPoint(eye, cell.transform.position);
		Engine.MoveMouse(screen.x, screen.y);
		Engine.Step();
	}

	/// <summary>
	/// Press and release each get their own frame, so a click takes two frames and leaves the
	/// button up.
	/// </summary>
	static void Click()
	{
		Engine.PressMouse(0);
		Engine.Step();
		Engine.ReleaseMouse(0);
		Engine.Step();
	}

	// The rect of the control drawn last frame as "<kind> (x,y,w,h) <text...>".
	static Rect Drawn(string kind, string text)
	{
		// Takes the latest matching line. The text may match anywhere after the rect, so "watch"
		// would also match "watch II". The numbers inside the brackets are parsed with the
		// invariant culture, so "Box (0,603,300,100) watch" gives Rect(0, 603, 300, 100). If
		// nothing matches, Last throws.
		string line = Engine.Drawn.Last(l => l.StartsWith(kind + " (") && l.Contains(") " + text));
		float[] v = line.Substring(line.IndexOf('(') + 1, line.IndexOf(')') - line.IndexOf('(') - 1)
			.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
		return new Rect(v[0], v[1], v[2], v[3]);
	}

	static void MouseOver(Rect guiRect)
	{
		// GUI rects count y down from the top, while mouse positions count up from the bottom, so
		// the centre is flipped. For Rect(0, 603, 300, 100) the mouse goes to x 150, y
		// Screen.height − 653.
		Engine.MoveMouse(guiRect.x + guiRect.width / 2, Screen.height - guiRect.y - guiRect.height / 2);
		Engine.Step();
	}

	Tower Inspect(HexCell cell)
	{
		// One frame runs before the list is set and one after, so on return the window has drawn
		// the tower's controls into Engine.Drawn. The tower is read from the cell after both
		// frames.
		Engine.Step();
		window.InspectedTowers = new List<Tower> { cell.tower };
		Engine.Step();
		return cell.tower;
	}

	[Fact]
	public void BarWithoutHoverActionsDrawsAllItsButtonsUnderTheMouse()
	{
		Engine.Reset();
		// A bare ActionBar with no level and no fields set. The mouse is 28 pixels up from the
		// bottom edge, and after two frames ten buttons are in the log.
		new GameObject("bar").AddComponent<ActionBar>();
		Engine.MoveMouse(300, 28);
		Engine.Step(2);
		Assert.Equal(10, Engine.Drawn.Count(l => l.StartsWith("Button (")));
	}

	[Fact]
	public void PreviewStandsOnTheSelectedCellHidesOverATowerAndNeverFires()
	{
		BuildLevel();
		HexCell free = grid.hexCells[1][1], taken = grid.hexCells[3][3];
		// Taken gets a church before the preview exists, so hovering it later means hovering a
		// cell that already holds a tower.
		cells.BuildTowerOfType(factory.churchTower, taken);
		previews.TowerToPreview = factory.watchTower;
		Engine.Step();
		// The preview is the only clone of the watch prefab. "go &&" skips destroyed entries in
		// the scene.
		Tower preview = Engine.Scene.Single(go => go && go.name == "watch(Clone)").GetComponent<Tower>();
		MeshRenderer body = preview.GetComponent<MeshRenderer>();

		MouseOver(free);
		Assert.Equal(free.transform.position, preview.transform.position);
		Assert.True(body.enabled);
		MouseOver(taken);
		Assert.False(body.enabled);
		Assert.Null(preview.walls.GetComponent<MeshCollider>());

		// Even while tracking an enemy, the preview never clones its standard-mode projectile in
		// 30 frames, and no cell holds it as its tower.
		preview.Track(new GameObject("enemy").AddComponent<Enemy>());
		for (int frame = 0; frame < 30; frame++, Engine.Step())
			Assert.DoesNotContain(Engine.Scene, go => go && go.name == "standard shot(Clone)");
		Assert.DoesNotContain(grid.cellViews, v => v.GetComponent<HexCell>().tower == preview);
		Assert.Null(preview.cell);
		// A tower whose wall renderer is not assigned hides its walls too.
		factory.wizardTower.GetComponent<TowerMaterialHandler>().wallRenderer = null;
		previews.TowerToPreview = factory.wizardTower;
		Engine.Step();
		Assert.False(Engine.Scene.Single(go => go && go.name == "wizard(Clone)").GetComponent<Tower>().walls.renderer.enabled);

		// Clearing the preview destroys its instance, which then compares false.
		previews.TowerToPreview = null;
		Engine.Step();
		Assert.False(preview);
	}

	[Fact]
	public void InspectedTowerIsUpgradedWhenPaidForAndSalvagedForFullThenHalf()
	{
		BuildLevel();
		HexCell cell = grid.hexCells[1][1];
		int refused = 0;
		window.InvalidUpgradeAttempt += () => refused++;
		// Building spends the watch's 100 (1000 → 900) and raises its price to 115, a factor of
		// 1.15.
		cells.BuildTowerOfType(factory.watchTower, cell);
		Tower watch = Inspect(cell);
		Assert.True(watch.rangeSphere.Visible);
		// Toggling before the upgrade puts the tower in sniper mode, and the upgraded tower keeps
		// that mode.
		watch.GetComponent<TowerModeManager>().ToggleMode();
		Assert.Contains("Box (0,603,300,100) watch", Engine.Drawn);

		// 40 is less than the 50 the upgrade costs, so U is refused once and the tower stays.
		gold.Quantity = 40;
		Engine.PressKey(KeyCode.U);
		Engine.Step();
		Assert.Equal(1, refused);
		Assert.Same(watch, cell.tower);

		gold.Quantity = 900;
		// Hovering Upgrade shows the target, watch II, in a second box to the right of the
		// inspected one. The click then pays 50 (900 → 850).
		MouseOver(Drawn("Button", "Upgrade"));
		Assert.Contains("Box (300,603,300,100) watch II", Engine.Drawn);
		Click();
		Engine.Step();
		Assert.False(watch);
		Assert.Equal("watch II", cell.tower.towerType);
		Assert.Equal("sniper", cell.tower.GetComponent<TowerModeManager>().CurrentMode.icon.name);
		Assert.Equal(850, gold.Quantity, 3);

		Inspect(cell);
		// Salvage before the level starts returns the full price, here watch II's 50 (850 → 900).
		MouseOver(Drawn("Button", "Salvage for 50"));
		Click();
		Assert.Null(cell.tower);
		Assert.Equal(900, gold.Quantity, 3);

		// This build pays 115 (900 → 785) and raises the price again: 115 × 1.15 = 132.25.
		// Salvaging before the start refunds the 115 and brings the price back down to 115.
		cells.BuildTowerOfType(factory.watchTower, cell);
		TowerCost price = factory.watchTower.GetComponent<TowerCost>();
		Assert.Equal(132.25, price.cost, 3);
		Inspect(cell);
		MouseOver(Drawn("Button", "Salvage for 115"));
		Click();
		Assert.Equal(900, gold.Quantity, 3);
		Assert.Equal(115, price.cost, 3);

		cells.BuildTowerOfType(factory.watchTower, cell);
		// Once the level has started, salvage pays half. This build paid 115 (900 → 785) and the
		// refund is 57.5, shown as 57, giving 842.5. The price stays at 132.25.
		level.isStarted = true;
		Inspect(cell);
		MouseOver(Drawn("Button", "Salvage for 57"));
		Click();
		Assert.Null(cell.tower);
		Assert.Equal(842.5, gold.Quantity, 3);
		Assert.Equal(132.25, price.cost, 3);
	}

	[Fact]
	public void ModeChosenOnTheToolbarSetsTheTowersProjectileAndCooldown()
	{
		BuildLevel();
		HexCell cell = grid.hexCells[1][1];
		cells.BuildTowerOfType(factory.wizardTower, cell);
		Tower wizard = Inspect(cell);
		TowerModeManager modes = wizard.GetComponent<TowerModeManager>();
		// A built tower starts in mode 0, so its projectile is the standard prefab and its damage
		// label reads 10.00.
		Assert.Equal("standard shot", wizard.projectile.name);
		Assert.Contains("Label (105,663,70,25) 10.00", Engine.Drawn);

		Rect toolbar = Drawn("Toolbar", "*[standard]|[sniper]");
		// A 1-pixel-wide point three quarters of the way across the toolbar lies in the middle of
		// the second of its two equal segments, sniper.
		MouseOver(new Rect(toolbar.x + toolbar.width * 0.75f, toolbar.y, 1, toolbar.height));
		Click();
		Assert.Same(modes.firingModes[1], modes.CurrentMode);
		Assert.Equal("sniper shot", wizard.projectile.name);
		// Switching modes sets the tower's projectile, its cooldown of 2 and its range sphere from
		// the sniper mode, and deactivates the standard mode's sphere. The damage label shows
		// 40.00 only one frame later.
		Assert.Equal(2, wizard.coolDown);
		Assert.Same(modes.firingModes[1].rangeSphere, wizard.rangeSphere);
		Assert.False(modes.firingModes[0].rangeSphere.gameObject.active);
		Engine.Step();
		Assert.Contains("Label (105,663,70,25) 40.00", Engine.Drawn);

		// A mode with no range sphere of its own is set and unset like the others.
		modes.firingModes[0].rangeSphere = null;
		modes.ToggleMode();
		Assert.Equal("standard shot", wizard.projectile.name);
		modes.ToggleMode();
		Assert.Equal("sniper shot", wizard.projectile.name);
		Assert.Same(modes.firingModes[1], modes.CurrentMode);

		// A tower without modes has no range or cooldown; its replacement text spans the box.
		Tower bare = new GameObject("bare").AddComponent<Tower>();
		// A tower with no mode manager shows 0 in the range and cooldown rows at y 678 and 693.
		// Once a TowerDescription with replacement text is added, that text is drawn as one 290 ×
		// 90 label.
		window.InspectedTowers = new List<Tower> { bare };
		Engine.Step();
		Assert.Contains("Label (105,678,70,25) 0", Engine.Drawn);
		Assert.Contains("Label (105,693,70,25) 0", Engine.Drawn);
		bare.gameObject.AddComponent<TowerDescription>().modeAndAttributeReplacementText = "Makes gold";
		Engine.Step();
		Assert.Contains("Label (30,638,290,90) Makes gold", Engine.Drawn);
	}

	[Fact]
	public void KeyThreeArmsAWatchTowerBuildAndPressedAgainCyclesThePrefabsMode()
	{
		BuildBar();
		HexCell cell = grid.hexCells[1][1];
		TowerModeManager prefabModes = factory.watchTower.GetComponent<TowerModeManager>();

		// Key 3 arms the watch tower, and a click on the hovered free cell builds it for 100 (1000
		// → 900). That raises the prefab's price to 115, while the prefab's starting mode is still
		// 0.
		Key(KeyCode.Alpha3);
		MouseOver(cell);
		Click();
		Assert.Equal("watch", cell.tower.towerType);
		Assert.Equal(900, gold.Quantity, 3);
		Assert.Equal(115, factory.watchTower.GetComponent<TowerCost>().cost, 3);
		Assert.Equal(0, prefabModes.startingModeIndex);

		// Pressing 3 again switches the prefab's starting mode to 1, sniper, so the next build
		// fires sniper shots. A third press returns it to 0.
		Key(KeyCode.Alpha3);
		Assert.Equal(1, prefabModes.startingModeIndex);
		Assert.Same(prefabModes.firingModes[1], prefabModes.CurrentMode);
		MouseOver(grid.hexCells[3][3]);
		Click();
		Engine.Step();
		Assert.Equal("sniper shot", grid.hexCells[3][3].tower.projectile.name);
		Key(KeyCode.Alpha3);
		Assert.Equal(0, prefabModes.startingModeIndex);

		// Clicking a built tower inspects it, a further click on it toggles its mode, and a click
		// on the empty cell (0, 0) clears the inspection.
		Tower built = cell.tower;
		MouseOver(cell);
		Click();
		Assert.Equal(new List<Tower> { built }, window.InspectedTowers);
		TowerModeManager modes = built.GetComponent<TowerModeManager>();
		Assert.Same(modes.firingModes[0], modes.CurrentMode);
		Click();
		Assert.Same(modes.firingModes[1], modes.CurrentMode);
		MouseOver(grid.hexCells[0][0]);
		Click();
		Assert.Empty(window.InspectedTowers);
	}

	[Fact]
	public void QuadDamageMultipliesTheLibrarysDamageThenRestoresIt()
	{
		BuildBar();
		Assert.Equal(5, library.sniperII.damageToDeal);

		// Key 7 triggers quad damage: every library projectile goes from 5 to 20 (× 4) and essence
		// drops from 100 to 90. After 55 more frames all projectiles are back at 5.
		Key(KeyCode.Alpha7);
		Assert.All(library.projectiles, p => Assert.Equal(20, p.damageToDeal, 3));
		Assert.Equal(90, bar.essence.Quantity, 3);
		Engine.Step(55);
		Assert.All(library.projectiles, p => Assert.Equal(5, p.damageToDeal, 3));
	}

	[Fact]
	public void BuffScreenChoiceRaisesAFamilyOnAllTiersAndResumesTime()
	{
		BuildBar();
		SarnathBuffScreen buffs = new GameObject("buffs").AddComponent<SarnathBuffScreen>();
		buffs.actionInhibitor = new GameObject("inhibitor").AddComponent<GameActionInhibitor>();
		buffs.actionInhibitor.controllers = new List<GameObject> { selection.gameObject };
		buffs.actionInhibitor.objectsWithTextures = new List<GameObject>();
		// The fog is set to a known value so its return after the pause can be checked.
		RenderSettings.fogDensity = 0.002f;
		Engine.Step();

		// The event is invoked directly rather than with ?., so this throws unless something has
		// subscribed since BuildLevel cleared it. After the first wave time still runs at 1. After
		// the second wave the game is paused, the fog is at the screen's pause density, and the
		// inhibitor has deactivated the selection object.
		Level.WaveComplete(level, null);
		Engine.Step(120);
		Assert.Equal(1, Time.timeScale);
		Level.WaveComplete(level, null);
		Engine.Step(110);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(SarnathBuffScreen.pauseFogDensity, RenderSettings.fogDensity);
		Assert.False(selection.gameObject.active);

		// Choosing the sniper buff raises every sniper tier by 5% (5 × 1.05 = 5.25) and leaves
		// standardI at 5. It also restores time scale 1 and the fog of 0.002, and the choices are
		// gone from the next frame's log.
		MouseOver(Drawn("Button", "Watchtower Sniper Damage +5%"));
		Click();
		Assert.All(library.sniper, p => Assert.Equal(5.25, p.damageToDeal, 3));
		Assert.Equal(5, library.standardI.damageToDeal);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0.002f, RenderSettings.fogDensity);
		Engine.Step();
		Assert.DoesNotContain(Engine.Drawn, l => l.Contains("+5%"));

		// A destroyed screen no longer hears the waves.
		Object.Destroy(buffs.gameObject);
		Engine.Step();
		Assert.Null(Level.WaveComplete);
	}

	[Fact]
	public void ResourceBonusComesOnOddWavesOnly()
	{
		BuildLevel();
		SarnathResourceBonusHandler bonus = new GameObject("bonus").AddComponent<SarnathResourceBonusHandler>();
		bonus.levelResourceRewarded = gold;
		bonus.levelRewardQuantity = 50;
		List<float> awarded = new List<float>();
		bonus.BonusAwarded += (handler, e) => awarded.Add(((BonusAwardReport)e).quantity);
		SarnathConditionalMessageHandler messages = bonus.gameObject.AddComponent<SarnathConditionalMessageHandler>();
		messages.manager = bonus.gameObject.AddComponent<UnobtrusiveMessageManager>();
		messages.inspectionWindow = window;
		messages.bonusHandler = bonus;
		// Both abilities draw on gold, since no essence resource exists in this test.
		messages.quadDamageAbility = Ability<QuadDamage>("quad damage", gold);
		messages.scorchedEarth = Ability<TargetedAbility>("scorched earth", gold);
		Engine.Step();
		// Gold is set after the first frame, so the sums below start from 500.
		gold.Quantity = 500;

		// The level raises WaveComplete as each wave ends.
		int[] awardsAfter = { 1, 1, 2 };
		// The award counts after waves 1, 2 and 3 are 1, 1 and 2, so the first and third waves pay
		// and the second does not. Each award pays 50 and raises both the maximum (1000 → 1100)
		// and the quantity (500 → 600).
		foreach (int count in awardsAfter)
		{
			Level.WaveComplete(level, null);
			Assert.Equal(count, awarded.Count);
		}
		Assert.Equal(new List<float> { 50, 50 }, awarded);
		Assert.Equal(1100, gold.maxQuantity, 3);
		Assert.Equal(600, gold.Quantity, 3);

		// A destroyed handler awards and shows nothing on later waves.
		Object.Destroy(bonus.gameObject);
		Engine.Step();
		Assert.Null(Level.WaveComplete);
		// With the handler gone the event is null, so ?. skips the call and the counts stay where
		// they were.
		for (int i = 0; i < 2; i++) Level.WaveComplete?.Invoke(level, null);
		Assert.Equal(2, awarded.Count);
		Assert.Equal(1100, gold.maxQuantity, 3);
	}
}
