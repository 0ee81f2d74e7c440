/*
 * Drives the end of a level: defeat when health runs out, the continue prompt that can put defeat
 * off, victory once the wave's enemies are dead, and the menus, saved continue counts and portal
 * stats that follow. BuildLevel assembles a level with a single wave of one enemy and a 10-point
 * health resource. It adds two status components, LevelStatusHandler and the simpler LevelStatus,
 * which watch the same level and resources, each with its own hidden defeat and victory menus.
 * Tests then change health or kill enemies, step frames, and read the drawn GUI lines and whether
 * objects are active. Press turns a drawn button's rectangle into a click at its centre, and Open
 * loads a named level through a builder that counts its runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelEndTests
{
	/// <summary>
	/// A bare enemy prefab with a Rigidbody and a PathFollower but no pathfinder; it only has to
	/// exist and die.
	/// </summary>
	static Enemy EnemyPrefab(string name)
	{
		GameObject go = Engine.Prefab(name);
		go.AddComponent<Rigidbody>();
		go.AddComponent<PathFollower>();
		return go.AddComponent<Enemy>();
	}

	/// <summary>
	/// Menus are added to inactive objects, so Shown can tell when a status component turns them
	/// on.
	/// </summary>
	static GameObject Hidden(string name)
	{
		GameObject go = new GameObject(name);
		go.active = false;
		return go;
	}

	// A level of one wave of one enemy, its health, both status handlers and their menus.
	static LevelStatusHandler BuildLevel(bool withContinue, GameObject boss = null)
	{
		// One wave that spawns one Swarm enemy at time 0 makes victory depend on a single kill.
		Wave wave = new GameObject("Wave").AddComponent<Wave>();
		wave.cell = new GameObject("Spawn").AddComponent<SpawnCell>();
		wave.enemyPrototype = EnemyPrefab("Swarm");
		wave.timing = new List<float> { 0 };
		Level level = new GameObject("Level").AddComponent<Level>();
		level.waves = new List<Wave> { wave };
		level.timing = new List<float> { 0 };
		Resource health = new GameObject("Health").AddComponent<Resource>();
		health.maxQuantity = health.initialQuantity = 10;
		PlayerResourceManager resources = new GameObject("Resources").AddComponent<PlayerResourceManager>();
		resources.health = health;

		LevelStatusHandler handler = new GameObject("Status").AddComponent<LevelStatusHandler>();
		handler.level = level;
		handler.resourceManager = resources;
		handler.defeatMenu = Hidden("Defeat").AddComponent<DefeatMenu>();
		handler.victoryMenu = Hidden("Victory").AddComponent<VictoryMenu>();
		// HUD is the only object handed to the handler to switch off, and the simple status gets
		// an empty list.
		handler.thingsToDisable = new List<GameObject> { new GameObject("HUD") };
		LevelStatus simple = new GameObject("SimpleStatus").AddComponent<LevelStatus>();
		simple.level = level;
		simple.resourceManager = resources;
		simple.defeatMenu = Hidden("SimpleDefeat").AddComponent<DefeatMenu>();
		simple.victoryMenu = Hidden("SimpleVictory").AddComponent<VictoryMenu>();
		simple.thingsToDisable = new List<GameObject>();
		if (withContinue)
		{
			ContinueSequence sequence = new GameObject("Continue").AddComponent<ContinueSequence>();
			// The asserts below see the count fall from 10 to 9 while timeScale is 0, so this
			// sequence has to advance on real time.
			sequence.useTimeSinceStartup = true;
			sequence.mainTextLayout = new Rect(450, 300, 100, 50);
			sequence.yesButtonLayout = new Rect(400, 400, 100, 30);
			sequence.noButtonLayout = new Rect(520, 400, 100, 30);
			handler.continueSequence = sequence;
		}
		if (boss != null)
		{
			BossStartOnLevelStart bossStart = new GameObject("BossStart").AddComponent<BossStartOnLevelStart>();
			bossStart.bossGroup = boss;
			bossStart.level = level;
		}
		Engine.Step();
		level.StartLevel();
		return handler;
	}

	/// <summary>
	/// Single throws unless exactly one object has this name, so a typo or a duplicate fails the
	/// test instead of reading the wrong object.
	/// </summary>
	static bool Shown(string name) { return Engine.Scene.Single(go => go.name == name).active; }

	static void Press(string button)
	{
		// Matches a drawn line of the form "Button (x,y,w,h) text" that carries exactly this text;
		// Single fails when no button or more than one button has it.
		Match m = Engine.Drawn.Select(l => Regex.Match(l, @"^Button \(([-\d.]+),([-\d.]+),([-\d.]+),([-\d.]+)\) " + button + "$")).Single(x => x.Success);
		// Parsing with the invariant culture reads the decimal point the same way whatever the
		// machine's locale.
		Func<int, float> f = i => float.Parse(m.Groups[i].Value, System.Globalization.CultureInfo.InvariantCulture);
		// Clicks the centre: for "Button (400,400,100,30) Yes" that is (400+50, 400+15) =
		// (450,415), the point the first test clicks directly.
		Gui.Click(f(1) + f(3) / 2, f(2) + f(4) / 2);
	}

	static void KillAll()
	{
		// Living enemies are copied into a list before any damage is dealt, so deaths during the
		// loop don't change the sequence being enumerated.
		foreach (Enemy enemy in Engine.Scene.Select(go => go.GetComponent<Enemy>()).Where(e => e != null && !e.isDead).ToList())
			enemy.DealDamage(1000);
	}

	[Fact]
	public void EmptyHealthWithAContinuePausesTheGameAndYesRefillsItUntilTheCountRunsOut()
	{
		Engine.Reset();
		LevelStatusHandler handler = BuildLevel(true);
		Resource health = handler.resourceManager.health;
		// A health of 0.5, not only 0, is enough to pause the game and show the prompt.
		health.Quantity = 0.5f;
		Engine.Step(2);
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("Label (450,300,100,50) 10", Engine.Drawn);
		Engine.Step(60);
		Assert.Contains("Label (450,300,100,50) 9", Engine.Drawn);

		// This is the centre of the Yes button drawn at (400,400,100,30).
		Gui.Click(450, 415);
		Engine.Step();
		// Yes refills health to its maximum of 10, counts one continue and restores timeScale to
		// 1.
		Assert.Equal(10f, health.Quantity);
		Assert.Equal(1, LevelStatusHandler.ContinuesUsed);
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain("Button (400,400,100,30) Yes", Engine.Drawn);

		health.Quantity = 0;
		// With no button pressed, the game stays paused through these frames, and defeat shows
		// only after the further 110, once the prompt's countdown has run out.
		Engine.Step(400);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(Shown("Defeat"));
		Engine.Step(110);
		Assert.True(Shown("Defeat"));
		Assert.True(LevelStatusHandler.isDefeated);
		Assert.False(Shown("HUD"));
		// After defeat the time scale is back to 1, although it was 0 while the prompt was
		// showing.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void CountdownOnGameTimeStartsAgainWhenEnabledAgain()
	{
		Engine.Reset();
		CountdownSequence countdown = new GameObject("Countdown").AddComponent<CountdownSequence>();
		// A startCount of 1 completes once within 52 frames, after which the sequence disables
		// itself.
		countdown.startCount = 1;
		int completed = 0;
		countdown.CountDownComplete += () => completed++;
		Engine.Step(52);
		Assert.Equal(1, completed);
		Assert.False(countdown.enabled);

		// Enabling it again restarts the count from startCount, so 25 frames later the label reads
		// 1 and no second completion has fired.
		countdown.enabled = true;
		Engine.Step(25);
		Assert.Equal(1, completed);
		Assert.Contains("Label (0,0,0,0) 1", Engine.Drawn);
	}

	[Fact]
	public void EmptyHealthWithoutAContinueIsDefeat()
	{
		Engine.Reset();
		SoundController sound = new GameObject("Sound").AddComponent<SoundController>();
		sound.music = sound.gameObject.AddComponent<AudioSource>();
		// The music is playing before defeat so the test can see defeat stop it and mute it.
		sound.music.clip = new AudioClip { length = 100 };
		sound.music.Play();
		LevelStatusHandler handler = BuildLevel(false);
		handler.resourceManager.health.Quantity = 0;
		Engine.Step();

		Assert.True(LevelStatusHandler.isDefeated);
		Assert.True(Shown("Defeat"));
		Assert.True(Shown("SimpleDefeat"));
		Assert.False(Shown("HUD"));
		Assert.False(sound.music.isPlaying);
		Assert.True(sound.music.mute);
		// Defeat without a continue never pauses the game: timeScale stays at 1.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AllWavesCompleteIsVictoryAndSavesTheContinuesUsed()
	{
		Engine.Reset();
		Engine.Levels.Add("Forest");
		TowerGameSettings.difficultSetting = TowerGameSettings.DifficultySettings.Normal;
		int victories = 0;
		LevelStatusHandler.LevelVictory = () => victories++;
		BuildLevel(false);
		// This is set after the level is built and before victory, so it is the count that gets
		// saved when the level is won.
		LevelStatusHandler.ContinuesUsed = 2;
		Engine.Step(2);
		Assert.False(Shown("Victory"));

		KillAll();
		Engine.Step(2);
		Assert.True(Shown("Victory"));
		Assert.True(Shown("SimpleVictory"));
		Assert.True(LevelStatusHandler.isVictorious);
		Assert.False(Shown("HUD"));
		Assert.Equal(1, victories);
		// At Normal difficulty the key is "1" followed by the level name, and it stores the 2
		// continues used.
		Assert.Equal(2, PlayerPrefs.GetInt("1Forest"));
	}

	/// <summary>
	/// Wins a level at Hard through a boss group and returns the count saved under "2Forest", whose
	/// earlier value is stored first; the number of victory callbacks comes back through the out
	/// parameter.
	/// </summary>
	static int WinByBossWithStored(int stored, out int victories)
	{
		Engine.Reset();
		Engine.Levels.Add("Forest");
		TowerGameSettings.difficultSetting = TowerGameSettings.DifficultySettings.Hard;
		PlayerPrefs.SetInt("2Forest", stored);
		int count = 0;
		LevelStatusHandler.LevelVictory = () => count++;
		BuildLevel(false, EnemyPrefab("Boss").gameObject);
		LevelStatusHandler.ContinuesUsed = 2;
		Engine.Step(5);
		Assert.Equal(0, count);
		// Victory has not come after five frames (count is still 0) and arrives only once this
		// Boss(Clone) is killed.
		Engine.Scene.Single(go => go.name == "Boss(Clone)").GetComponent<Enemy>().DealDamage(1000);
		Engine.Step(20);
		Assert.True(Shown("Victory"));
		victories = count;
		return PlayerPrefs.GetInt("2Forest");
	}

	[Fact]
	public void AHigherStoredContinueCountIsReplacedAndALowerOneKept()
	{
		int victories;
		// A stored 3 is above the 2 used, so it becomes 2; a stored 1 is below, so it stays 1.
		Assert.Equal(2, WinByBossWithStored(3, out victories));
		Assert.Equal(1, victories);
		Assert.Equal(1, WinByBossWithStored(1, out victories));
	}

	/// <summary>
	/// Counts the runs of the level builder that Open installs, so a test can tell whether a button
	/// reloaded the level.
	/// </summary>
	static int builds;

	static void Open(string level, Action build)
	{
		Engine.Reset();
		builds = 0;
		Engine.Levels.AddRange(new[] { "mainMenu", "L1", "L2" });
		// Wrapping the builder makes every load of this level, reloads included, increment builds.
		Engine.LevelBuilders[level] = () => { builds++; build(); };
		Application.LoadLevel(level);
		Engine.Step(2);
	}

	static string PressOnLevel(string level, Action build, string button)
	{
		Open(level, build);
		Press(button);
		return Application.loadedLevelName;
	}

	[Fact]
	public void VictoryAndDefeatMenusLoadTheirLevels()
	{
		Action victory = () => new GameObject("Menu").AddComponent<VictoryMenu>();
		Action defeat = () => new GameObject("Menu").AddComponent<DefeatMenu>();
		Assert.Equal("L2", PressOnLevel("L1", victory, "Next Level"));
		Assert.Equal("mainMenu", PressOnLevel("L1", victory, "End"));
		Assert.Equal("L1", PressOnLevel("L1", defeat, "Retry"));
		// Open resets builds to 0 and loads L1 once, and Retry loads it again, which gives 2.
		Assert.Equal(2, builds);
		Assert.Equal("mainMenu", PressOnLevel("L1", defeat, "End"));
	}

	[Fact]
	public void SarnathMenusOfferTheNextLevelAndTrophyAndDefeatReturnsToTheFirstLevel()
	{
		TowerGameSettings.difficultSetting = TowerGameSettings.DifficultySettings.Normal;
		// ContinuesUsed is reset inside the builder, so each load starts from 0 continues used at
		// Normal difficulty.
		Action victory = () => { LevelStatusHandler.ContinuesUsed = 0; new GameObject("Menu").AddComponent<SarnathVictoryMenu>(); };
		Assert.Equal("L2", PressOnLevel("L1", victory, "Next Level"));
		Open("L2", victory);
		// L2 is the last registered level, so its victory menu offers no Next Level button.
		Assert.DoesNotContain(Engine.Drawn, l => l.EndsWith("Next Level"));
		Assert.Contains(Engine.Drawn, l => l.EndsWith(") Silver Trophy Awarded!"));
		LevelStatusHandler.ContinuesUsed = 2;
		Engine.Step();
		// The menu picks up the new ContinuesUsed after a single step.
		Assert.Contains(Engine.Drawn, l => l.EndsWith(") Continues used: 2"));
		Press("Return to Level Select");
		Assert.Equal("mainMenu", Application.loadedLevelName);

		Engine.Reset();
		Engine.Levels.AddRange(new[] { "mainMenu", "L1" });
		Application.LoadLevel("L1");
		GameObject camera = new GameObject("Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<Skybox>().material = new Material((Shader)null);
		AmbianceManager ambiance = new GameObject("Ambiance").AddComponent<AmbianceManager>();
		ambiance.mainLight = new GameObject("Light").AddComponent<Light>();
		Engine.Step();
		// The menu is turned on only after the scene's first frame, by activating its object.
		Hidden("Defeat").AddComponent<SarnathDefeatMenu>().gameObject.active = true;
		Engine.Step(50);
		// After 50 frames the ambient light is almost pure red: r above 0.9, g below 0.05.
		Assert.True(RenderSettings.ambientLight.r > 0.9f && RenderSettings.ambientLight.g < 0.05f);
		// With half-second frames, 66 of them still leave L1 loaded, and the switch to mainMenu
		// comes within 4 more.
		Engine.FrameTime = 0.5f;
		Engine.Step(66);
		Assert.Equal("L1", Application.loadedLevelName);
		Engine.Step(4);
		Assert.Equal("mainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void DispatcherSubmitsThreeStatsPerVictoryOnlyAfterThePortalCallsBack()
	{
		Engine.Reset();
		Engine.Levels.AddRange(new[] { "mainMenu", "Forest" });
		Engine.LevelBuilders["Forest"] = () =>
		{
			new GameObject("Portal").AddComponent<KongregateAchievementDispatcher>();
			new GameObject("Thanks").AddComponent<KongregateThankYouList>().thankYouTrophy = new Texture2D(4, 4) { name = "trophy" };
			BuildLevel(false);
			LevelStatusHandler.ContinuesUsed = 1;
		};
		TowerGameSettings.difficultSetting = TowerGameSettings.DifficultySettings.Hard;
		LevelStatusHandler.LevelVictory = null;
		// UserName and LevelVictory are static, so they are cleared here to keep earlier tests
		// from leaking into this one.
		KongregateAchievementDispatcher.UserName = string.Empty;
		// Console output is captured to read the ExternalEval and ExternalCall lines the
		// dispatcher prints, and the finally block puts the real writer back even when an assert
		// fails.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			Application.LoadLevel("Forest");
			Engine.Step(2);
			KillAll();
			Engine.Step(3);
			// Without the portal's callback, the first victory prints only the API bootstrap eval:
			// no stat is submitted and no trophy is drawn.
			Assert.Contains("ExternalEval if(typeof(kongregateUnitySupport)", output.ToString());
			Assert.DoesNotContain("ExternalCall", output.ToString());
			Assert.DoesNotContain(Engine.Drawn, l => l.EndsWith("[trophy]"));

			Application.LoadLevel("Forest");
			// The API-loaded message reaches the new Portal before any frame of the second play,
			// and only after it do stats get submitted.
			Engine.Scene.Single(go => go.name == "Portal").SendMessage("OnKongregateAPILoaded", "42|PlayerTwo|token");
			Engine.Step(2);
			KillAll();
			Engine.Step(3);
		}
		finally
		{
			Console.SetOut(console);
		}
		// Three stats are submitted, each with the value 1 that the builder set for ContinuesUsed:
		// one for any level at Hard and two named after the level, one of them also at Hard.
		Assert.Equal(new[] {
			"ExternalCall kongregate.stats.submit(AnyLevelBeatAtDifficultyHardUsingNContinues, 1)",
			"ExternalCall kongregate.stats.submit(BeatForestUsingNContinues, 1)",
			"ExternalCall kongregate.stats.submit(BeatForestAtHardUsingNContinues, 1)" },
			output.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("ExternalCall")));
		Assert.Contains(Engine.Drawn, l => l.EndsWith("[trophy]"));
	}

	[Fact]
	public void ASecondDispatcherDestroysItself()
	{
		Engine.Reset();
		KongregateAchievementDispatcher first = new GameObject("Portal").AddComponent<KongregateAchievementDispatcher>();
		new GameObject("Portal").AddComponent<KongregateAchievementDispatcher>();
		Engine.Step();
		// The first dispatcher stays active and the second removes its own object, which leaves
		// one "Portal".
		Assert.Same(first, KongregateAchievementDispatcher.activeDispatcher);
		Assert.Single(Engine.Scene, go => go.name == "Portal");
	}
}
