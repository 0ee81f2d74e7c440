/*
 * Covers the menu screens: the main menu loading a level through its progress bar, the level
 * select with locked levels and a difficulty choice, the in-game tutorial and quality menus,
 * saving and reloading a tower layout through the debug menu, the engine loader, and trophy
 * lookup. Click finds a drawn button by its text and clicks its centre, converting from GUI
 * coordinates to mouse coordinates. Scenes are mostly built through Engine.LevelBuilders, so
 * Application.LoadLevel can rebuild one from scratch, and the static fieldLevel gives the
 * assertions the level that BuildField made. Stored PlayerPrefs keys such as "2farm",
 * "HasSeenTutorial" and "Quality" carry one screen's choices over to the next.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	// Moves the mouse over the drawn button (or any control) with this text and clicks it.
	static void Click(string text)
	{
		// The first drawn button whose text matches is the one clicked.
		string line = Engine.Drawn.First(l => l.StartsWith("Button (") && l.EndsWith(") " + text));
		// Substring from 8 skips "Button (" and stops at the first ')': "Button (400,400,100,30)
		// Yes" gives x 400, y 400, w 100, h 30.
		float[] r = line.Substring(8, line.IndexOf(')') - 8).Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
		// The centre (450,415) in GUI terms has its y flipped against Screen.height, because the
		// mouse position is measured from the bottom of the screen.
		Engine.MoveMouse(r[0] + r[2] / 2, Screen.height - (r[1] + r[3] / 2));
		Engine.PressMouse(0);
		Engine.Step();
		Engine.ReleaseMouse(0);
		Engine.Step();
	}

	/// <summary>
	/// Matches any drawn control whose text follows the closing bracket of its rectangle.
	/// </summary>
	static bool DrawnEnds(string text) { return Engine.Drawn.Any(l => l.EndsWith(") " + text)); }

	[Fact]
	public void MainMenuButtonLoadsItsLevelThroughTheProgressBar()
	{
		Engine.Reset();
		Engine.Levels.AddRange(new[] { "MainMenu", "tuorialMod", "gameIntro", "desert", "BossBattle" });
		// The builder leaves a "Farm" object so the test can tell that the level was really built.
		Engine.LevelBuilders["gameIntro"] = () => new GameObject("Farm");
		new GameObject("Menu").AddComponent<MainMenu>();
		Engine.Step();
		Assert.True(DrawnEnds("Quit"));

		Click("The Farm");
		// The click alone does not change the level; the load happens on the next frame, when the
		// loading box and the progress button are drawn.
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Engine.Step();
		Assert.Contains("Box (0,0,150,25) Loading", Engine.Drawn);
		Assert.Contains("Button (0,0,150,25) ", Engine.Drawn);
		Assert.Equal("gameIntro", Application.loadedLevelName);
		Assert.Contains(Engine.Scene, go => go.name == "Farm");
		Assert.DoesNotContain(Engine.Scene, go => go.name == "Menu");
	}

	static void BuildLevelSelect()
	{
		// Farm is the starting level, and oasis lists farm as its only neighbour, so oasis stays
		// locked until farm has a completion key.
		LinkedLevelMetadata farm = new GameObject("FarmLevel").AddComponent<LinkedLevelMetadata>();
		farm.levelName = "farm";
		farm.userFacingLevelName = "The Farm";
		farm.isStartingLevel = true;
		LinkedLevelMetadata oasis = new GameObject("OasisLevel").AddComponent<LinkedLevelMetadata>();
		oasis.levelName = "oasis";
		oasis.userFacingLevelName = "An Oasis";
		oasis.levelDescription = "Water is scarce.";
		oasis.levelDifficultyDescription = "Medium";
		oasis.neighbors = new List<LinkedLevelMetadata> { farm };
		LevelList list = new GameObject("Levels").AddComponent<LevelList>();
		list.levels = new List<LinkedLevelMetadata> { farm, oasis };

		SarnathLevelDescriptionScreen description = new GameObject("Description").AddComponent<SarnathLevelDescriptionScreen>();
		description.layout = new Rect(650, 100, 300, 400);
		description.backButtonLayout = new Rect(660, 450, 80, 30);
		TutorialSequence tutorial = new GameObject("Tutorial").AddComponent<TutorialSequence>();
		tutorial.pageTexts = new List<string> { "Build towers" };
		// The tutorial starts disabled, and choosing a difficulty turns it on.
		tutorial.enabled = false;

		SarnathMainMenu menu = new GameObject("Menu").AddComponent<SarnathMainMenu>();
		menu.levelList = list;
		menu.difficultyMenu = new GameObject("Difficulty").AddComponent<SarnathDifficultySelection>();
		menu.creditsButton = new GameObject("Credits").AddComponent<SceneLoadButton>();
		menu.levelDescriptionScreen = description;
		menu.tutorialSequence = tutorial;
		// Locked levels draw this texture, which shows in the drawn lines as "[lock]".
		menu.lockedTexture = new Texture2D(22, 22) { name = "lock" };
	}

	[Fact]
	public void LevelSelectUnlocksByNeighbourKeyAndLoadsTheChosenLevelAtTheChosenDifficulty()
	{
		Engine.Reset();
		// Starting at Hard means the later Normal assertion can only pass if the button changed
		// the setting.
		TowerGameSettings.difficultSetting = TowerGameSettings.DifficultySettings.Hard;
		Engine.Levels.AddRange(new[] { "SarnathMainMenu", "farm", "oasis" });
		Engine.LevelBuilders["SarnathMainMenu"] = BuildLevelSelect;
		Engine.LevelBuilders["oasis"] = () => new GameObject("Oasis");
		Application.LoadLevel("SarnathMainMenu");
		Engine.Step();
		Assert.True(DrawnEnds("[lock]"));
		Click("An Oasis");
		Engine.Step();
		// Clicking a locked level opens no difficulty choice.
		Assert.False(DrawnEnds("Select Difficulty:"));

		// The farm's completion key unlocks its neighbour once the menu is built again.
		PlayerPrefs.SetInt("2farm", 1);
		Application.LoadLevel("SarnathMainMenu");
		Engine.Step();
		Assert.False(DrawnEnds("[lock]"));
		Click("An Oasis");
		Engine.Step();
		Assert.True(DrawnEnds("Select Difficulty:"));
		Assert.True(DrawnEnds("Level Complexity: Medium"));
		Assert.True(DrawnEnds("Back"));

		Click("Normal");
		Assert.Equal(TowerGameSettings.DifficultySettings.Normal, TowerGameSettings.difficultSetting);
		// The choice enables the tutorial at once, and the next frame draws it along with a single
		// loading line while oasis loads.
		Assert.True(TutorialSequence.activeSequence.enabled);
		Engine.Step();
		Assert.True(DrawnEnds("Build towers"));
		Assert.Single(Engine.Drawn, l => l.EndsWith(") Loading"));
		Assert.Equal("oasis", Application.loadedLevelName);
		Assert.Contains(Engine.Scene, go => go.name == "Oasis");
	}

	[Fact]
	public void QuickGuideShowsTheTutorialAndClosingItStoresItsKey()
	{
		Engine.Reset();
		TutorialSequence tutorial = new GameObject("Tutorial").AddComponent<TutorialSequence>();
		tutorial.pageTexts = new List<string> { "Build towers", "Defend the base", "Win" };
		tutorial.enabled = false;
		new GameObject("InGameMenu").AddComponent<SarnathInGameMenu>();
		Engine.Step();
		Click("Quick Guide");
		Engine.Step();
		Assert.True(DrawnEnds("Build towers"));
		Click("Next");
		Engine.Step();
		Assert.True(DrawnEnds("Defend the base"));
		// Turning pages stores nothing, and only Close writes the key.
		Assert.False(PlayerPrefs.HasKey("HasSeenTutorial"));

		Click("Close");
		Assert.Equal(1, PlayerPrefs.GetInt("HasSeenTutorial"));
		Assert.False(tutorial.enabled);
		Engine.Step();
		Assert.False(DrawnEnds("Defend the base"));
	}

	[Fact]
	public void QualitySettingsFromTheInGameMenuStoreTheLevelAndReturnToIt()
	{
		Engine.Reset();
		SarnathInGameMenu inGame = new GameObject("InGameMenu").AddComponent<SarnathInGameMenu>();
		GameObject qualityObject = new GameObject("QualityMenu");
		inGame.qualityMenu = qualityObject.AddComponent<SarnathQualityMenu>();
		qualityObject.active = false;
		Engine.Step();
		// Opening the in-game menu pauses the game.
		Assert.Equal(0, Time.timeScale);

		Click("Quality Settings");
		// The in-game menu hands over to the quality menu by disabling itself.
		Assert.False(inGame.enabled);
		Engine.Step();
		Assert.False(DrawnEnds("Resume Game"));
		Assert.True(DrawnEnds("Quality Settings: Good"));

		Click("Fantastic");
		Assert.Equal(QualityLevel.Fantastic, QualitySettings.currentLevel);
		// The choice is stored under "Quality" as the enum's int value, and the quality menu's
		// object is turned off, which brings back the in-game menu while the game stays paused.
		Assert.Equal((int)QualityLevel.Fantastic, PlayerPrefs.GetInt("Quality"));
		Assert.False(qualityObject.active);
		Engine.Step();
		Assert.True(DrawnEnds("Resume Game"));
		Assert.Equal(0, Time.timeScale);
	}

	/// <summary>
	/// BuildField sets this on every load, so the tests reach the level of the current scene.
	/// </summary>
	static Level fieldLevel;

	// A level's scene: a small grid, its level with a layout state holding the given XML, the debug menu.
	static void BuildField(string seriel)
	{
		HexGrid grid = new GameObject("Grid").AddComponent<HexGrid>();
		grid.columns = 5;
		grid.rows = 4;
		GameObject levelObject = new GameObject("Level");
		// The object stays inactive while grid, waves and layout are assigned, so its Level and
		// TowerLayoutState wake only once those fields are set.
		levelObject.active = false;
		fieldLevel = levelObject.AddComponent<Level>();
		fieldLevel.grid = grid;
		fieldLevel.baseType = "base";
		fieldLevel.waves = new List<Wave>();
		fieldLevel.towerLayout = levelObject.AddComponent<TowerLayoutState>();
		fieldLevel.towerLayout.seriel = seriel;
		levelObject.active = true;
		new GameObject("DebugMenu").AddComponent<DebugMenu>().level = fieldLevel;
	}

	static Tower Prototype(string type)
	{
		Tower tower = Engine.Prefab(type).AddComponent<Tower>();
		tower.towerType = type;
		// Registering each prototype under its type is what lets a layout that names "gun" or
		// "wall" rebuild those towers.
		TowerFactoryBase.prototypeByTowerType[type] = tower;
		return tower;
	}

	static string TowerAt(int i, int j)
	{
		Tower tower = fieldLevel.grid.hexCells[i][j].tower;
		// An empty string stands for a cell without a tower.
		return tower == null ? "" : tower.towerType;
	}

	[Fact]
	public void SavedLayoutIsRebuiltFromItsXmlInANewScene()
	{
		Engine.Reset();
		TowerFactoryBase.prototypeByTowerType.Clear();
		Prototype("base");
		Tower gun = Prototype("gun"), wall = Prototype("wall");
		// This empty layout places no towers, yet the level still puts its base tower at [0][0].
		string xml = "<ArrayOfArrayOfString />";
		Engine.Levels.Add("field");
		// The lambda captures the variable and not its value, so once xml is reassigned below, the
		// next load builds the field from the saved layout.
		Engine.LevelBuilders["field"] = () => BuildField(xml);
		Application.LoadLevel("field");
		Engine.Step(2);
		Assert.Equal("base", TowerAt(0, 0));
		TowerFactoryBase.CreateTowerOfType(gun, fieldLevel.grid.hexCells[1][2], null);
		TowerFactoryBase.CreateTowerOfType(wall, fieldLevel.grid.hexCells[3][1], null);
		Engine.Step();

		Click("Save Layout");
		xml = fieldLevel.towerLayout.seriel;
		Assert.Contains("gun", xml);
		Application.LoadLevel("field");
		Engine.Step(2);
		Assert.Equal("gun", TowerAt(1, 2));
		Assert.Equal("wall", TowerAt(3, 1));
		// Cells the layout does not name stay empty.
		Assert.Equal("", TowerAt(2, 2));

		Object.Destroy(fieldLevel.grid.hexCells[1][2].tower.gameObject);
		Engine.Step();
		Assert.Equal("", TowerAt(1, 2));
		// Loading the layout into the live scene restores the destroyed gun without adding a
		// second wall next to the one already there.
		Click("Load Layout");
		Assert.Equal("gun", TowerAt(1, 2));
		Assert.Equal(1, Engine.Scene.Count(go => go.name == "wall(Clone)"));
	}

	[Fact]
	public void EngineLoaderHoldsItsObjectsUntilTheEngineLevelIsLoaded()
	{
		Engine.Reset();
		Engine.Levels.AddRange(new[] { "forest", "SarnathEngine" });
		Engine.LevelBuilders["SarnathEngine"] = () =>
		{
			GameObject camera = new GameObject("EngineCamera");
			camera.AddComponent<Skybox>();
			camera.AddComponent<SarnathLevelSkybox>();
		};
		// The scene starts paused with the level marked not ready, and the loader has to undo
		// both.
		Time.timeScale = 0;
		Level level = new GameObject("Level").AddComponent<Level>();
		level.baseType = "base";
		level.engineReady = false;
		Level.activeLevels = new List<Level> { level };
		GameObject ui = new GameObject("UI");
		Material sky = new Material((Shader)null) { name = "forestSky" };
		GameObject loaderObject = new GameObject("Loader");
		// The loader's object stays inactive until its fields are set, and activating it hides the
		// objects it will turn on later.
		loaderObject.active = false;
		SarnathEngineLoader loader = loaderObject.AddComponent<SarnathEngineLoader>();
		loader.objectsToActivate = new List<GameObject> { ui };
		loader.skyboxMaterial = sky;
		loaderObject.active = true;
		Assert.False(ui.active);

		Engine.Step();
		Assert.True(ui.active);
		Assert.True(level.engineReady);
		Assert.Equal(1, Time.timeScale);
		// Within one frame the loader activates its objects, marks the level ready, unpauses and
		// destroys itself, while the loaded level name stays forest.
		Assert.False(loaderObject);
		Assert.Equal("forest", Application.loadedLevelName);
		Engine.Step();
		// The skybox material reaches the engine scene's camera one frame later.
		Assert.Same(sky, Engine.Scene.Single(go => go.name == "EngineCamera").GetComponent<Skybox>().material);
	}

	[Fact]
	public void BestTrophyIsTheHighestTierWhoseKeyHoldsZero()
	{
		Engine.Reset();
		TrophyManager trophies = new GameObject("Trophies").AddComponent<TrophyManager>();
		trophies._bronzeSmall = new Texture2D(30, 30);
		trophies._silverSmall = new Texture2D(30, 30);
		trophies._goldSmall = new Texture2D(30, 30);
		Engine.Step();
		// Keys are a tier prefix of 0, 1 or 2 followed by the level name: for farm, tiers 0 and 1
		// hold 0 and tier 2 holds 1, so silver is the best; oasis has only tier 0, holding 1, so
		// it gets no trophy.
		PlayerPrefs.SetInt("0farm", 0);
		PlayerPrefs.SetInt("1farm", 0);
		PlayerPrefs.SetInt("2farm", 1);
		PlayerPrefs.SetInt("0oasis", 1);
		Assert.Same(trophies._silverSmall, TrophyManager.FindBestTrophyForLevel("farm", TrophyManager.TrophyGraphicSize.Small));
		Assert.Null(TrophyManager.FindBestTrophyForLevel("oasis", TrophyManager.TrophyGraphicSize.Small));
	}
}
