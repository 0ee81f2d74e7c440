// Stand-in for the Unity engine's Input, Screen, Application, PlayerPrefs, QualitySettings and
// RenderSettings: not Unity; written from the scripts' calls. Input is what the host feeds in
// through Engine; levels are the host's names and builders (Engine.Levels, Engine.LevelBuilders).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		A, D, S, U, W, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		UpArrow, DownArrow, LeftArrow, RightArrow, LeftShift, RightShift
	}

	public static class Input
	{
		internal static Vector3 mouse;
		internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return held.Contains("mouse" + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains("mouse" + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains("mouse" + button); }
		public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }

		internal static void EndFrame() { down.Clear(); up.Clear(); }
		internal static void Reset() { mouse = Vector3.zero; held.Clear(); down.Clear(); up.Clear(); axes.Clear(); }
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public sealed class AsyncOperation : YieldInstruction { }

	public static class Application
	{
		internal static int level;

		public static bool isWebPlayer { get { return false; } }
		public static int loadedLevel { get { return level; } }
		public static string loadedLevelName { get { return level >= 0 && level < Engine.Levels.Count ? Engine.Levels[level] : ""; } }
		public static int levelCount { get { return Engine.Levels.Count; } }

		/// <summary>
		/// Loads at once, destroying and building objects within this call, whereas Unity finishes
		/// a LoadLevel at the end of the frame.
		/// </summary>
		public static void LoadLevel(int index) { Load(index, false); }
		public static void LoadLevel(string name) { Load(Engine.Levels.IndexOf(name), false, name); }
		/// <summary>
		/// The level is already loaded when this returns, unlike Unity, which loads it in the
		/// background.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation(); }
		public static void LoadLevelAdditive(string name) { Load(Engine.Levels.IndexOf(name), true, name); }
		public static bool CanStreamedLevelBeLoaded(string name) { return Engine.Levels.Contains(name); }
		public static float GetStreamProgressForLevel(string name) { return Engine.Levels.Contains(name) ? 1 : 0; }

		static void Load(int index, bool additive, string name = null)
		{
			if (index < 0 || index >= Engine.Levels.Count)
			{
				Debug.LogError("Level '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
			{
				foreach (GameObject go in Engine.scene.ToArray())
					if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) Engine.DestroyNow(go);
				level = index;
			}
			System.Action build;
			if (Engine.LevelBuilders.TryGetValue(Engine.Levels[index], out build)) build();
		}

		public static void Quit() { Engine.quit = true; }
		/// <summary>
		/// Writes the call to the console, whereas Unity calls a function in the hosting web page.
		/// </summary>
		public static void ExternalCall(string functionName, params object[] args)
		{
			Console.WriteLine("ExternalCall " + functionName + "(" + string.Join(", ", Array.ConvertAll(args, a => Convert.ToString(a))) + ")");
		}
		public static void ExternalEval(string script) { Console.WriteLine("ExternalEval " + script); }

		internal static void Reset() { level = 0; }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for this run, unlike Unity, which saves them to disk.
		/// </summary>
		internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
	}

	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

	public static class QualitySettings
	{
		public static QualityLevel currentLevel = QualityLevel.Good;
	}

	public static class RenderSettings
	{
		public static Color fogColor, ambientLight;
		public static float fogDensity;
		internal static void Reset() { fogColor = Color.gray; ambientLight = new Color(0.2f, 0.2f, 0.2f, 1); fogDensity = 0.01f; }
	}
}
