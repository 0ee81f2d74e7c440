/*
 * Covers scenery systems run through Engine frames: terrain trees hidden for roads and the hovered
 * cell, the ambiance damage flash, animated material alpha, the music queue with its mute button,
 * the enemy spawn sound cooldown, and hex colour strings. Helpers build each fixture the way a
 * level holds it. Several systems keep static state (clip cache, song index, mute flags, spawn
 * cooldown), which the helpers or tests reset so one test does not leak into the next. Timings
 * follow the alpha test's comment: 25 steps are half a second, 0.02 s a step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class SceneryTests
{
	// --- Terrain trees ---

	// The centre of cell (i, j) of a grid at the origin with the default radius 24: columns 36
	// apart, rows sqrt(3) × 24 apart, the even columns shifted half a row.
	static Vector3 Centre(int i, int j)
	{
		// Example: Centre(1, 1) is (36, 0, 41.57), an odd column so not shifted, and Centre(0, 2)
		// is (0, 0, 2.5 × 41.57 = 103.92).
		return new Vector3(i * 36f, 0, (j + (i % 2 == 0 ? 0.5f : 0)) * Mathf.Sqrt(3) * 24f);
	}

	static TreeInstance TreeAt(Vector3 p)
	{
		// Terrain tree positions are normalised over the 2000-unit terrain the scene holds.
		return new TreeInstance { position = new Vector3(p.x / 2000f, 0, p.z / 2000f) };
	}

	[Fact]
	public void TreesOfTheRoadAndTheSelectedCellAreHiddenShownAgainHarvestedAndPutBackOnDisable()
	{
		Engine.Reset();
		// activeGrids is static and may still hold grids from earlier tests.
		HexGrid.activeGrids.Clear();
		GameObject terrainObject = new GameObject("Terrain");
		Terrain terrain = terrainObject.AddComponent<Terrain>();
		terrainObject.AddComponent<TerrainCollider>();
		terrain.terrainData = new TerrainData { size = new Vector3(2000, 100, 2000) };
		// One height sample of 0.2 over the 100-unit height makes the terrain flat at 20.
		terrain.terrainData.SetHeights(0, 0, new float[,] { { 0.2f } });
		SpawnCell spawn; HexCell baseCell; Pathfinder finder;
		LinkedGrid grid = PathTests.Ground(out spawn, out baseCell, out finder, 0);
		GameObject camera = new GameObject("Camera");
		camera.AddComponent<Camera>();
		camera.transform.rotation = Quaternion.Euler(90, 0, 0);
		// The camera looks straight down (90° about x) and the mouse stays fixed, so moving the
		// camera changes which cell is under the cursor. From here the cursor is over no cell.
		camera.transform.position = new Vector3(-500, 80, -500);
		Engine.MoveMouse(512, 384);
		Vector3 a = Centre(1, 1), b = Centre(3, 0);
		// a2 lies 3 across and 2 up from a's centre, still inside cell a. The road tree stands on
		// the centre of cell (0, 2).
		TreeInstance a1 = TreeAt(a), a2 = TreeAt(a + new Vector3(3, 0, 2)), b1 = TreeAt(b), road = TreeAt(Centre(0, 2));
		TreeInstance outside = TreeAt(new Vector3(1500, 0, 1500));
		TreeInstance[] all = { a1, a2, b1, road, outside };
		// The terrain gets a copy, so all keeps the five trees for the final comparison.
		terrain.terrainData.treeInstances = all.ToArray();

		// The tools are in the scene with the grid from the first frame, as a level holds them.
		GameObject tools = new GameObject("Tools");
		CellSelection selection = tools.AddComponent<CellSelection>();
		selection.hexGrid = grid;
		TreeManager trees = tools.AddComponent<TreeManager>();
		trees.grid = grid;
		TreeHarvestTool harvest = tools.AddComponent<TreeHarvestTool>();
		harvest.treeManager = trees;
		harvest.cellSelection = selection;
		RoadBuilder roadBuilder = tools.AddComponent<RoadBuilder>();
		roadBuilder.pathFinder = finder;
		roadBuilder.spawnCell = spawn;
		roadBuilder.treeManager = trees;
		Engine.Step();
		Func<TreeInstance[]> onTerrain = () => terrain.terrainData.treeInstances;
		// After the first frame the road tree is gone from the terrain, with no cell hovered.
		Assert.Equal(new[] { a1, a2, b1, outside }, onTerrain());

		camera.transform.position = a + new Vector3(0, 50, 0);
		Engine.Step();
		// Hovering cell a hides both of its trees.
		Assert.Equal(new[] { b1, outside }, onTerrain());

		// Off the grid the cell's trees come back once; then the next cell's go.
		camera.transform.position = new Vector3(-500, 80, -500);
		Engine.Step();
		Assert.Equal(4, onTerrain().Length);
		camera.transform.position = b + new Vector3(0, 50, 0);
		Engine.Step();
		// Returned trees need not keep their order, so both sides are sorted by x before
		// comparing.
		Assert.Equal(new[] { a1, a2, outside }.OrderBy(t => t.position.x), onTerrain().OrderBy(t => t.position.x));

		// A press and release with b hovered harvests its tree, so b1 stays off the terrain once
		// another cell is hovered.
		Engine.PressMouse(0);
		Engine.Step();
		Engine.ReleaseMouse(0);
		Engine.Step();
		camera.transform.position = a + new Vector3(0, 50, 0);
		Engine.Step();
		// a is hidden by hovering and b1 is harvested, leaving only the outside tree.
		Assert.Equal(new[] { outside }, onTerrain());

		trees.enabled = false;
		// Disabling the manager puts every tree back at once, the harvested one and the road's
		// included.
		Assert.Equal(all.OrderBy(t => t.position.x), onTerrain().OrderBy(t => t.position.x));
	}

	// --- Ambiance ---

	static AmbianceManager Ambiance(out Light light, out Material sky)
	{
		// The defaults are set before the manager's first step, and the flash is expected to
		// return to exactly these values.
		RenderSettings.fogColor = Color.gray;
		RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f);
		GameObject camera = new GameObject("Camera");
		camera.AddComponent<Camera>();
		// A material with a null shader is enough to carry the _Tint colour that the flash
		// changes.
		sky = new Material((Shader)null);
		sky.SetColor("_Tint", Color.blue);
		camera.AddComponent<Skybox>().material = sky;
		light = new GameObject("Sun").AddComponent<Light>();
		AmbianceManager ambiance = new GameObject("Ambiance").AddComponent<AmbianceManager>();
		ambiance.mainLight = light;
		ambiance.damageColor = Color.red;
		Engine.Step();
		return ambiance;
	}

	static void AssertClose(Color expected, Color actual)
	{
		// Colours are compared by summed RGB difference under 0.03, ignoring alpha, because a
		// mid-fade value lands near its target but not on it.
		Assert.True(Mathf.Abs(expected.r - actual.r) + Mathf.Abs(expected.g - actual.g) + Mathf.Abs(expected.b - actual.b) < 0.03f, expected + " vs " + actual);
	}

	[Fact]
	public void DamageFlashReachesTheDamageColourAndComesBackToTheDefaults()
	{
		Engine.Reset();
		Light light;
		Material sky;
		AmbianceManager ambiance = Ambiance(out light, out sky);

		ambiance.FlashDamage();
		// 25 steps, half a second, reach the peak: light, ambient light and sky are red, and the
		// fog is red at 0.35.
		Engine.Step(25);
		AssertClose(Color.red, light.color);
		AssertClose(Color.red, RenderSettings.ambientLight);
		AssertClose(Color.red * 0.35f, RenderSettings.fogColor);
		AssertClose(Color.red, sky.GetColor("_Tint"));

		// 26 more steps, 51 in all, bring every setting back exactly, so the fade ends on the
		// stored defaults and not merely close to them.
		Engine.Step(26);
		Assert.Equal(Color.white, light.color);
		Assert.Equal(new Color(0.2f, 0.2f, 0.2f), RenderSettings.ambientLight);
		Assert.Equal(Color.gray, RenderSettings.fogColor);
		Assert.Equal(Color.blue, sky.GetColor("_Tint"));
	}

	[Fact]
	public void AnimatedAlphaCyclesAtItsRate()
	{
		Engine.Reset();
		GameObject go = new GameObject("Glow");
		go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		go.AddComponent<MaterialAnimatedAlpha>().alphaRate = Mathf.PI;
		// Sent by hand, since nothing in the test renders the object, to start the animation.
		go.SendMessage("OnBecameVisible", null);
		Engine.Step(25);
		// Half a second at π a second reaches the top of the sine, maxAlpha 0.5.
		Assert.Equal(0.5f, go.renderer.material.color.a, 3);
	}

	[Fact]
	public void FlashDuringARunningFlashIsIgnored()
	{
		Engine.Reset();
		Light light;
		Material sky;
		AmbianceManager ambiance = Ambiance(out light, out sky);

		ambiance.FlashDamage();
		Engine.Step(30);
		// The second flash comes 30 steps in, past the peak. If it restarted the effect, the
		// colours would still be off 21 steps later, at 51 in all.
		ambiance.FlashDamage();
		Engine.Step(21);
		Assert.Equal(Color.white, light.color);
		Assert.Equal(Color.blue, sky.GetColor("_Tint"));
	}

	// --- Music and sounds ---

	static byte[] OggPage(long granule, byte[] body)
	{
		// Header fields in Ogg order: the capture pattern, then version and header type as 2 zero
		// bytes, then the 64-bit granule position.
		List<byte> page = new List<byte>(System.Text.Encoding.ASCII.GetBytes("OggS"));
		page.AddRange(new byte[2]);
		page.AddRange(BitConverter.GetBytes(granule));
		// 12 zero bytes fill the serial number, page sequence number and checksum fields.
		page.AddRange(new byte[12]);
		page.Add(1);
		// One segment whose lacing value is the body length, so a body must be at most 255 bytes.
		page.Add((byte)body.Length);
		page.AddRange(body);
		return page.ToArray();
	}

	// An Ogg Vorbis stream of the given length: the identification header at 44100 Hz, then a
	// page whose granule position is the last sample.
	static void WriteOgg(string file, int seconds)
	{
		byte[] id = new byte[16];
		// Packet type 1 followed by "vorbis" marks the identification header; bytes 7 to 10, the
		// version, stay zero.
		id[0] = 1;
		System.Text.Encoding.ASCII.GetBytes("vorbis").CopyTo(id, 1);
		// Two channels, then the 44100 Hz sample rate written from byte 12 in BitConverter's byte
		// order.
		id[11] = 2;
		BitConverter.GetBytes(44100).CopyTo(id, 12);
		// The granule is the last sample, so the length reads back as granule / rate: 2 seconds
		// gives 88200 / 44100.
		File.WriteAllBytes(file, OggPage(0, id).Concat(OggPage(seconds * 44100L, new byte[1])).ToArray());
	}

	// A music queue on a local folder holding the given tracks (name, seconds); the process-wide
	// clip cache is emptied first.
	static MusicQue Music(params (string name, int seconds)[] tracks)
	{
		((IDictionary)typeof(MusicQue).GetField("clips", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		// The clip cache and song index are private statics, reached through reflection because
		// they outlive each test; the index goes back to 0 so the queue starts at its first file.
		typeof(MusicQue).GetField("nextSongIndex", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		// Both mute flags are static, and an earlier test may have left them set.
		MusicQue.mute = false;
		SoundController.isMuted = false;
		string dir = Directory.CreateTempSubdirectory("music").FullName;
		foreach (var track in tracks)
			WriteOgg(Path.Combine(dir, track.name), track.seconds);
		GameObject go = new GameObject("Music");
		MusicQue queue = go.AddComponent<MusicQue>();
		// The folder becomes a file URI ending in a separator, so each file name can be appended
		// to it.
		queue.path = new Uri(dir + Path.DirectorySeparatorChar).AbsoluteUri;
		queue.fileNames = tracks.Select(t => t.name).ToList();
		// The AudioSource present after MusicQue is added becomes the controller's music source.
		go.AddComponent<SoundController>().music = go.GetComponent<AudioSource>();
		return queue;
	}

	static void StepUntil(Func<bool> condition)
	{
		// Up to 500 steps, each with a 2 ms sleep so work done outside the frame loop gets real
		// time. The final assert fails the test if the condition never holds.
		for (int i = 0; i < 500 && !condition(); i++)
		{
			Engine.Step();
			Thread.Sleep(2);
		}
		Assert.True(condition());
	}

	[Fact]
	public void MusicQueFetchesTracksFromALocalFolderPlaysThemInTurnAndNothingWhileMuted()
	{
		Engine.Reset();
		MusicQue queue = Music(("first.ogg", 1), ("second.ogg", 2));
		AudioSource source = queue.GetComponent<AudioSource>();

		StepUntil(() => source.isPlaying);
		Assert.Equal("first.ogg", source.clip.name);
		float started = Time.time;
		StepUntil(() => source.clip.name == "second.ogg");
		Assert.True(source.isPlaying);
		// The switch comes after the first track's one second, within 0.99 to 1.03 s of game time.
		Assert.InRange(Time.time - started, 0.99f, 1.03f);

		queue.GetComponent<SoundController>().ToggleGlobalMute();
		// After 110 steps, 2.2 s, the source must still be stopped and the listener silent, so
		// nothing restarts while muted.
		Engine.Step(110);
		Assert.False(source.isPlaying);
		Assert.Equal(0, AudioListener.volume);
	}

	[Fact]
	public void MusicQueSkipsATrackThatFailsAndUnmutesBeforeAnyTrackIsIn()
	{
		Engine.Reset();
		MusicQue queue = Music();
		Engine.Step();
		queue.GetComponent<SoundController>().ToggleGlobalMute();
		queue.GetComponent<SoundController>().ToggleGlobalMute();
		// Muting and unmuting with no track loaded must still restore the listener volume to 1.
		Assert.Equal(1, AudioListener.volume);

		Engine.Reset();
		queue = Music(("only.ogg", 1));
		// The missing file is added in front after the queue exists, so it comes before only.ogg
		// in the list.
		queue.fileNames.Insert(0, "missing.ogg");
		AudioSource source = queue.GetComponent<AudioSource>();
		StepUntil(() => source.isPlaying);
		// The check runs before each of 60 steps, 1.2 s, which is longer than the 1-second track.
		// The clip must stay only.ogg after the track ends, so the failed name never becomes the
		// clip.
		for (int frame = 0; frame < 60; frame++, Engine.Step())
			Assert.Equal("only.ogg", source.clip.name);
	}

	[Fact]
	public void MuteButtonTogglesTheSoundOnAClickAndShowsItsIcon()
	{
		Engine.Reset();
		MusicQue queue = Music(("only.ogg", 1));
		AudioSource source = queue.GetComponent<AudioSource>();
		MuteButton button = queue.gameObject.AddComponent<MuteButton>();
		button.soundController = queue.GetComponent<SoundController>();
		button.layout = new Rect(10, 10, 32, 32);
		button.muteOn = new Texture2D(32, 32) { name = "muted" };
		button.muteOff = new Texture2D(32, 32) { name = "sounding" };
		StepUntil(() => source.isPlaying);
		Assert.Contains("Button (10,10,32,32) [sounding]", Engine.Drawn);

		// Mouse y counts from the bottom of the screen and GUI y from the top, so Screen.height -
		// 20 is GUI y 20, inside the button at (10, 10, 32, 32).
		Engine.MoveMouse(20, Screen.height - 20);
		Engine.PressMouse(0);
		Engine.Step();
		Engine.ReleaseMouse(0);
		Engine.Step(60);
		Assert.True(SoundController.isMuted);
		Assert.Equal(0, AudioListener.volume);
		Assert.False(source.isPlaying);
		Assert.Contains("Button (10,10,32,32) [muted]", Engine.Drawn);

		// The mouse is still over the button. A second click unmutes and playback is back after
		// one step, while the sounding icon is drawn one step after that.
		Engine.PressMouse(0);
		Engine.Step();
		Engine.ReleaseMouse(0);
		Engine.Step();
		Assert.False(SoundController.isMuted);
		Assert.Equal(1, AudioListener.volume);
		Assert.True(source.isPlaying);
		Engine.Step();
		Assert.Contains("Button (10,10,32,32) [sounding]", Engine.Drawn);
	}

	[Fact]
	public void SpawnSoundPlaysAtMostOncePerSharedCooldown()
	{
		Engine.Reset();
		SoundController.isMuted = false;
		// The cooldown is static and shared by every handler, so the third enemy, spawned straight
		// after the second, must stay silent.
		EnemySoundHandler.spawnSoundCooldown = 1f;
		AudioClip spawn = new AudioClip { name = "spawn", length = 0.5f };
		Func<AudioSource> spawnEnemy = () =>
		{
			GameObject go = new GameObject("Enemy");
			go.AddComponent<Rigidbody>().useGravity = false;
			go.AddComponent<EnemySoundHandler>().onSpawn = spawn;
			Engine.Step();
			return go.GetComponent<AudioSource>();
		};

		spawnEnemy();
		// 60 steps, 1.2 s, outlast the 1 s cooldown, so the second spawn plays.
		Engine.Step(60);
		AudioSource second = spawnEnemy();
		AudioSource third = spawnEnemy();
		Assert.True(second.isPlaying);
		Assert.False(third.isPlaying);
		// Sets the static cooldown to 5 so later tests do not inherit the 1 s used here.
		EnemySoundHandler.spawnSoundCooldown = 5f;
	}

	// --- Colour strings ---

	[Fact]
	public void HexUtilReadsAndWritesHexStrings()
	{
		Engine.Reset();
		Assert.Equal(255, HexUtil.HexToInt("FF"));
		// Input that is not hex reads as 0 rather than throwing.
		Assert.Equal(0, HexUtil.HexToInt("zz"));
		// Colour strings are RGBA: red is FF0000 with alpha FF.
		Assert.Equal("FF0000FF", HexUtil.ColorToHex(Color.red));
	}
}
