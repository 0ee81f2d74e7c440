// Not Unity API: the host's part of the Unity stand-in, what the Unity player does around the
// scripts (the frame loop, input as a device gives it, the scene list, levels, what OnGUI drew).
// The example, tests and runs use it; the scripts never do. See ../shared/STANDIN.md.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Engine
	{
		internal const int Seed = 12345;

		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool makingPrefab, quit;
		internal static int frameCount;
		static float fixedAccumulator;

		/// <summary>Seconds of real time a frame takes (0.02 by default).</summary>
		public static float FrameTime = 0.02f;
		/// <summary>The GameObjects in the scene.</summary>
		public static IList<GameObject> Scene { get { return scene.AsReadOnly(); } }
		/// <summary>What OnGUI drew in the last frame, a line per control.</summary>
		public static readonly List<string> Drawn = new List<string>();
		/// <summary>The build's level names in order.</summary>
		public static readonly List<string> Levels = new List<string>();
		/// <summary>Builds a level's scene, by level name (the host's scene loader).</summary>
		public static readonly Dictionary<string, System.Action> LevelBuilders = new Dictionary<string, System.Action>();

		/// <summary>A GameObject outside the scene (an asset): it gets no messages and reads as inactive; its clones are live.</summary>
		public static GameObject Prefab(string name)
		{
			makingPrefab = true;
			try { return new GameObject(name); }
			finally { makingPrefab = false; }
		}

		// Input as a device gives it.
		public static void MoveMouse(float x, float y) { Input.mouse = new Vector3(x, y, 0); }
		public static void PressMouse(int button) { Input.held.Add("mouse" + button); Input.down.Add("mouse" + button); }
		public static void ReleaseMouse(int button) { Input.held.Remove("mouse" + button); Input.up.Add("mouse" + button); }
		public static void PressKey(KeyCode key) { Input.held.Add(key.ToString()); Input.down.Add(key.ToString()); }
		public static void ReleaseKey(KeyCode key) { Input.held.Remove(key.ToString()); Input.up.Add(key.ToString()); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }

		/// <summary>Destroys every object and clears time, input, PlayerPrefs, levels and the drawn list.</summary>
		public static void Reset()
		{
			foreach (GameObject go in scene.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			foreach (GameObject go in scene.ToArray()) DestroyNow(go);
			scene.Clear(); behaviours.Clear(); destroyQueue.Clear(); coroutines.Clear();
			Drawn.Clear(); Levels.Clear(); LevelBuilders.Clear();
			makingPrefab = quit = false;
			frameCount = 0; fixedAccumulator = 0; FrameTime = 0.02f;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.values.Clear();
			Random.generator = new System.Random(Seed);
			Screen.width = 1024; Screen.height = 768;
			Application.Reset();
			GUI.Reset();
			Physics.ignored.Clear();
			Physics.touching.Clear();
			QualitySettings.currentLevel = QualityLevel.Good;
			RenderSettings.Reset();
			AudioListener.volume = 1;
		}

		/// <summary>Runs frames: Start, fixed steps with physics, coroutines, Update, LateUpdate, OnGUI, end of frame, Destroy.</summary>
		public static void Step(int frames = 1)
		{
			for (int f = 0; f < frames && !quit; f++)
			{
				float dt = FrameTime * Time.timeScale;
				Time.deltaTime = dt;

				// What becomes live during the Start phase (added in an Awake or Start) starts in it too.
				bool startedAny = true;
				while (startedAny)
				{
					startedAny = false;
					foreach (MonoBehaviour mb in Live())
						if (!mb.started && Runs(mb)) { mb.started = startedAny = true; Messages.Send(mb, "Start"); }
				}

				if (Time.timeScale > 0)
				{
					fixedAccumulator += dt;
					while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
					{
						fixedAccumulator -= Time.fixedDeltaTime;
						Time.deltaTime = Time.fixedDeltaTime;
						Send("FixedUpdate");
						Physics.Step(Time.fixedDeltaTime);
						Time.deltaTime = dt;
					}
				}

				RunCoroutines(false);
				Send("Update");
				Send("LateUpdate");
				Drawn.Clear();
				GUI.BeginFrame();
				Send("OnGUI");
				RunCoroutines(true);

				while (destroyQueue.Count > 0)
				{
					Object o = destroyQueue[0];
					destroyQueue.RemoveAt(0);
					DestroyNow(o);
				}
				behaviours.RemoveAll(mb => mb.destroyed);

				Input.EndFrame();
				Time.time += dt;
				Time.realtimeSinceStartup += FrameTime;
				frameCount++;
			}
		}

		static List<MonoBehaviour> Live() { return new List<MonoBehaviour>(behaviours); }

		internal static bool Runs(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.live && mb.gameObject.active;
		}

		static void Send(string message)
		{
			foreach (MonoBehaviour mb in Live())
				if (mb.started && Runs(mb)) Messages.Send(mb, message);
		}

		internal static void Register(MonoBehaviour mb, bool active)
		{
			behaviours.Add(mb);
			if (active) Activate(mb);
		}

		// Awake on first activation, then OnEnable when enabled.
		internal static void Activate(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Messages.Send(mb, "Awake");
			}
			if (mb.enabled && !mb.destroyed && mb.gameObject.active && !mb.gameObject.destroyed) Messages.Send(mb, "OnEnable");
		}

		internal static void MakePrefab(GameObject go)
		{
			go.isPrefab = true;
			scene.Remove(go);
			foreach (Component c in go.components) if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
			foreach (Transform child in go.transform) MakePrefab(child.gameObject);
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				scene.Remove(go);
				return;
			}
			Component component = obj as Component;
			if (component != null)
			{
				DestroyComponent(component);
				if (component.gameObject != null) component.gameObject.components.Remove(component);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken && !mb.destroyed && c.gameObject.live)
			{
				if (mb.enabled && c.gameObject.active) Messages.Send(mb, "OnDisable");
				Messages.Send(mb, "OnDestroy");
			}
			if (mb != null) StopCoroutines(mb);
			c.destroyed = true;
		}

		// Coroutines: run to the first yield at once, then resume as their yield asks.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines) if (c.owner == (object)owner) c.done = true;
			coroutines.RemoveAll(c => c.done);
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.done = true; break; }
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				c.waiting = y;
				if (y is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				else if (y == null || !(y is Coroutine || y is WWW || y is WaitForEndOfFrame)) c.resumeAt = frameCount + 1;
				return;
			}
			coroutines.Remove(c);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				MonoBehaviour owner = c.owner;
				if (owner.destroyed || owner.gameObject.destroyed || !owner.gameObject.active) { c.done = true; coroutines.Remove(c); continue; }
				object w = c.waiting;
				bool ready;
				if (w is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame) ready = false;
				else if (w is WaitForSeconds) ready = Time.time >= c.resumeAt;
				else if (w is Coroutine) ready = ((Coroutine)w).done;
				else if (w is WWW) ready = ((WWW)w).isDone;
				else ready = frameCount >= c.resumeAt;
				if (ready) Advance(c);
			}
		}
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float smoothDeltaTime { get { return deltaTime; } }
		internal static void Reset() { timeScale = 1; deltaTime = 0; time = 0; realtimeSinceStartup = 0; fixedDeltaTime = 0.02f; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
	}
}
