// Unity engine stand-in: the host API (not part of Unity) and the frame loop.
//
// Engine.Step(dt)          runs one frame: Time advances, Start for new components, Update, coroutines,
//                          LateUpdate, OnGUI, end-of-frame coroutines, destroys, scene loads.
// Engine.Reset(keep)       destroys everything (with OnDisable/OnDestroy), clears time, input, scenes,
//                          PlayerPrefs cache (saved first) and other stand-in state; keep=false also forgets
//                          registered scenes and resources. The host settings below are kept.
// Engine.RegisterScene     name -> builder run by SceneManager.LoadScene(Async); objects made by the builder go
//                          into that scene, and their Awake/OnEnable wait until the builder returns.
// Engine.CreatePrefab      builds an inert asset GameObject (no messages, not found, in no scene);
//                          Engine.AssetScope() makes every GameObject created inside it an asset.
// Engine.RegisterResource  path -> asset for Resources.Load.
// (authoring)              UnityEvent listeners added inside CreatePrefab/AssetScope/a scene builder are
//                          persistent: Instantiate copies them onto the clone (see Events.cs).
// Engine.GuiLines          texts drawn by GUILayout in the last OnGUI pass; Engine.ClickGui(text) makes the
//                          next GUILayout.Button with that text return true.
// Engine.CoveredBy(go)     the full-screen raycast target drawn above a UI object that takes the pointer
//                          from it (null: none; see Raycast in UI.cs).
// Engine.QuitRequested     set by Application.Quit() (OnApplicationQuit is sent at the end of that frame).
// Engine.DebugBuild        Debug.isDebugBuild (env GARDEN_DEBUG_BUILD "1"/"true").
// Engine.DataPath          Application.persistentDataPath (env GARDEN_DATA_PATH, default ~/.garden-data).
// Engine.Reachability      Application.internetReachability (default NotReachable).
// Application.version      env GARDEN_VERSION (default "1.0.0").
// InputFeed (Input.cs)     keys, mouse position and buttons fed by the host between frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		public static bool QuitRequested { get; internal set; }
		public static bool DebugBuild = EnvFlag("GARDEN_DEBUG_BUILD");
		/// <summary>
		/// Stays NotReachable until the host sets it, unlike Unity, which reports the device's
		/// actual connection.
		/// </summary>
		public static NetworkReachability Reachability = NetworkReachability.NotReachable;
		static string s_dataPath;
		public static string DataPath
		{
			get
			{
				if (s_dataPath == null)
				{
					string env = Environment.GetEnvironmentVariable("GARDEN_DATA_PATH");
					s_dataPath = string.IsNullOrEmpty(env) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".garden-data") : env;
				}
				Directory.CreateDirectory(s_dataPath);
				return s_dataPath;
			}
			set { s_dataPath = value; PlayerPrefs.s_data = null; }
		}
		static bool EnvFlag(string name)
		{
			string v = Environment.GetEnvironmentVariable(name);
			return v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase);
		}

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_routines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> s_destroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly List<List<GameObject>> s_defer = new List<List<GameObject>>();
		static readonly Dictionary<string, Action> s_sceneBuilders = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> s_resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		internal static readonly List<SceneData> s_scenes = new List<SceneData>();
		static readonly List<PendingLoad> s_loads = new List<PendingLoad>();
		internal static SceneData s_active, s_ddol, s_building;
		static int s_assetDepth, s_sceneHandle;
		internal static int s_pass;
		static bool s_quitSent;
		internal static readonly List<string> s_guiLines = new List<string>(), s_guiClicks = new List<string>();
		public static IReadOnlyList<string> GuiLines { get { return s_guiLines; } }
		public static void ClickGui(string text) { s_guiClicks.Add(text); }
		public static GameObject CoveredBy(GameObject ui) { return UI.Raycast.Cover(ui); }

		class PendingLoad { public string name; public LoadSceneMode mode; public AsyncOperation op; public int frame; }

		static Engine() { NewScene(""); }

		// ---- host API ----
		public static void RegisterScene(string name, Action builder) { s_sceneBuilders[name] = builder; }
		public static void RegisterResource(string path, Object asset) { s_resources[path] = asset; }
		internal static bool Authoring { get { return s_assetDepth > 0 || s_building != null; } }
		public static IDisposable AssetScope() { s_assetDepth++; return new Scope(() => s_assetDepth--); }
		public static GameObject CreatePrefab(string name, Action<GameObject> build)
		{
			using (AssetScope())
			{
				var go = new GameObject(name);
				build?.Invoke(go);
				return go;
			}
		}
		sealed class Scope : IDisposable
		{
			Action m_end;
			public Scope(Action end) { m_end = end; }
			public void Dispose() { m_end?.Invoke(); m_end = null; }
		}

		public static void Step(float deltaSeconds)
		{
			Time.Advance(deltaSeconds);
			InputFeed.BeginFrame();
			RunStarts();
			RunMessage("Update");
			RunRoutines(false);
			RunMessage("LateUpdate");
			s_guiLines.Clear();
			GUI.BeginPass();
			// Calls OnGUI once per frame, unlike Unity, which calls it at least twice per frame (a
			// layout pass and a repaint pass) and again for each input event.
			RunMessage("OnGUI");
			s_guiClicks.Clear();
			RunRoutines(true);
			RunDestroys();
			RunLoads();
			if (QuitRequested && !s_quitSent)
			{
				s_quitSent = true;
				foreach (MonoBehaviour b in s_behaviours.ToArray()) if (b) Call(b, "OnApplicationQuit");
				PlayerPrefs.Save();
			}
			s_objects.RemoveAll(g => g.m_destroyed);
			s_behaviours.RemoveAll(b => b.m_destroyed);
			s_routines.RemoveAll(c => c.m_done);
		}

		public static void Reset(bool keepRegistrations = true)
		{
			foreach (GameObject go in s_objects.ToArray())
				if (go && go.m_tr.m_parent == null)
					try { DestroyNow(go); } catch (Exception e) { Debug.LogException(e); }
			s_objects.Clear(); s_behaviours.Clear(); s_startQueue.Clear(); s_routines.Clear();
			s_destroyQueue.Clear(); s_defer.Clear(); s_loads.Clear(); s_scenes.Clear();
			s_guiLines.Clear(); s_guiClicks.Clear();
			s_ddol = s_building = null;
			s_assetDepth = 0;
			NewScene("");
			if (!keepRegistrations) { s_sceneBuilders.Clear(); s_resources.Clear(); }
			QuitRequested = s_quitSent = false;
			Time.Reset();
			InputFeed.Reset();
			Random.Reset();
			PlayerPrefs.Save();
			PlayerPrefs.s_data = null;
			SceneManager.ResetEvents();
			Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
			QualitySettings.Reset();
			GUI.Reset();
			GUIUtility.systemCopyBuffer = "";
			Application.targetFrameRate = -1;
			RenderTexture.active = null;
			EventSystems.EventSystem.current = null;
			Analytics.Analytics.Reset();
		}

		// ---- objects and lifecycle ----
		internal static void OnCreate(GameObject go)
		{
			if (s_assetDepth > 0) { go.m_asset = true; return; }
			go.m_scene = s_building ?? s_active;
			s_objects.Add(go);
			if (s_defer.Count > 0) { go.m_deferred = true; s_defer[s_defer.Count - 1].Add(go); }
		}
		internal static void Register(MonoBehaviour b) { s_behaviours.Add(b); }
		internal static IEnumerable<GameObject> LiveObjects()
		{
			for (int i = 0; i < s_objects.Count; i++)
			{
				GameObject go = s_objects[i];
				if (!go.m_destroyed && !go.m_dying) yield return go;
			}
		}
		// Awake/OnEnable of objects created until PopDefer wait (scene builders, clone field copying).
		internal static void PushDefer() { s_defer.Add(new List<GameObject>()); }
		internal static void PopDefer()
		{
			List<GameObject> l = s_defer[s_defer.Count - 1];
			s_defer.RemoveAt(s_defer.Count - 1);
			if (s_defer.Count > 0) { s_defer[s_defer.Count - 1].AddRange(l); return; }
			foreach (GameObject go in l) go.m_deferred = false;
			foreach (GameObject go in l) if (go) SyncOwn(go);
		}

		static bool Live(GameObject go) { return go != null && !go.m_asset && !go.m_destroyed && !go.m_deferred; }
		internal static void SyncTree(GameObject go)
		{
			if (!Live(go)) return;
			SyncOwn(go);
			foreach (Transform c in go.m_tr.m_children.ToArray()) SyncTree(c.m_go);
		}
		static void SyncOwn(GameObject go)
		{
			foreach (Component c in go.m_comps.ToArray()) if (c is MonoBehaviour mb) Sync(mb);
		}
		// Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity.
		internal static void Sync(MonoBehaviour b)
		{
			GameObject go = b.m_go;
			if (!Live(go) || b.m_destroyed) return;
			bool act = go.activeInHierarchy && !go.m_dying;
			if (act && !b.m_awoken)
			{
				b.m_awoken = true;
				Call(b, "Awake");
				if (b.m_destroyed || go.m_destroyed) return;
				act = go.activeInHierarchy && !go.m_dying;
			}
			bool on = act && b.m_Enabled && !b.m_dying;
			if (on == b.m_on) return;
			b.m_on = on;
			if (on)
			{
				if (!b.m_started) s_startQueue.Add(b);
				Call(b, "OnEnable");
			}
			else
			{
				Call(b, "OnDisable");
				if (!act) b.StopAllCoroutines();
			}
		}

		internal static void QueueDestroy(Object o, float t)
		{
			if (ReferenceEquals(o, null)) return;
			s_destroyQueue.Add(new KeyValuePair<Object, double>(o, Time.s_time + Math.Max(0f, t)));
		}
		static void RunDestroys()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				var due = s_destroyQueue.FindAll(p => p.Value <= Time.s_time + 1e-6);
				if (due.Count == 0) return;
				s_destroyQueue.RemoveAll(p => p.Value <= Time.s_time + 1e-6);
				foreach (var p in due) DestroyNow(p.Key);
			}
		}
		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject go)
			{
				if (go.m_asset && s_assetDepth == 0) Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				else DestroyObject(go);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (o is Component c)
			{
				// Removes the component even when a RequireComponent on another component of the
				// same object depends on it, unlike Unity, which refuses that removal with an
				// error.
				if (c is MonoBehaviour mb) Retire(mb);
				c.m_go.m_comps.Remove(c);
				c.m_destroyed = true;
			}
			else
			{
				if (o is ScriptableObject) { Call(o, "OnDisable"); Call(o, "OnDestroy"); }
				o.m_destroyed = true;
			}
		}
		static void DestroyObject(GameObject go)
		{
			if (go.m_dying) return;
			var all = new List<GameObject>();
			Gather(go, all);
			foreach (GameObject g in all) g.m_dying = true;
			foreach (GameObject g in all)
				foreach (Component c in g.m_comps.ToArray())
					if (c is MonoBehaviour mb && mb.m_on) { mb.m_on = false; Call(mb, "OnDisable"); }
			foreach (GameObject g in all)
				foreach (Component c in g.m_comps.ToArray())
					if (c is MonoBehaviour mb) Retire(mb);
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_comps) c.m_destroyed = true;
				g.m_destroyed = true;
			}
			if (go.m_tr.m_parent != null) go.m_tr.m_parent.m_children.Remove(go.m_tr);
		}
		static void Gather(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform c in go.m_tr.m_children) Gather(c.m_go, all);
		}
		static void Retire(MonoBehaviour mb)
		{
			mb.m_dying = true;
			if (mb.m_on) { mb.m_on = false; Call(mb, "OnDisable"); }
			mb.StopAllCoroutines();
			if (mb.m_awoken) Call(mb, "OnDestroy");
			mb.m_destroyed = true;
		}
		internal static void KeepOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.m_go;
			if (go == null || go.m_asset) return;
			if (go.m_tr.m_parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			if (s_ddol == null) { s_ddol = new SceneData { name = "DontDestroyOnLoad", handle = -1, loaded = true }; }
			go.m_scene = s_ddol;
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo FindMethod(Type t, string name, int argc)
		{
			var key = (t, name, argc);
			if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type x = t; found == null && x != null && x != typeof(MonoBehaviour) && x != typeof(ScriptableObject); x = x.BaseType)
				foreach (MethodInfo m in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition) { found = m; break; }
			s_methods[key] = found;
			return found;
		}
		internal static object Call(Object target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name, 0);
			return m == null ? null : Invoke(m, target, null);
		}
		internal static object Invoke(MethodInfo m, Object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
			return null;
		}
		internal static bool CallWith(MonoBehaviour b, string name, object value)
		{
			MethodInfo m = FindMethod(b.GetType(), name, 1);
			if (m != null && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
			{
				Invoke(m, b, new[] { value });
				return true;
			}
			m = FindMethod(b.GetType(), name, 0);
			if (m == null) return false;
			Invoke(m, b, null);
			return true;
		}

		static void RunStarts()
		{
			while (s_startQueue.Count > 0)
			{
				MonoBehaviour[] q = s_startQueue.ToArray();
				s_startQueue.Clear();
				foreach (MonoBehaviour b in q)
				{
					if (b.m_started || !b.m_on || b.m_destroyed) continue;
					b.m_started = true;
					if (Call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
				}
			}
		}
		static void RunMessage(string name)
		{
			int n = s_behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour b = s_behaviours[i];
				if (!b.m_started || !b.m_on || b.m_destroyed) continue;
				MethodInfo m = FindMethod(b.GetType(), name, 0);
				if (m != null) Invoke(m, b, null);
			}
		}

		// ---- coroutines ----
		static void RunRoutines(bool endOfFrame)
		{
			s_pass++;
			foreach (Coroutine co in s_routines.ToArray())
			{
				if (co.m_done || co.m_pass == s_pass) continue;
				bool ready;
				switch (co.m_kind)
				{
					case Coroutine.Wait.Frame: ready = !endOfFrame && co.m_frame < Time.frameCount; break;
					case Coroutine.Wait.Seconds: ready = !endOfFrame && co.m_frame < Time.frameCount && Time.s_time >= co.m_until - 1e-6; break;
					case Coroutine.Wait.EndOfFrame: ready = endOfFrame; break;
					case Coroutine.Wait.Async: ready = !endOfFrame && co.m_op.isDone; break;
					default: ready = false; break;
				}
				if (ready) co.Advance();
			}
		}

		// ---- scenes ----
		static SceneData NewScene(string name)
		{
			var sd = new SceneData { name = name, handle = ++s_sceneHandle, loaded = true };
			s_scenes.Add(sd);
			if (s_active == null || !s_active.loaded || s_scenes.Count == 1) s_active = sd;
			return sd;
		}
		internal static bool HasScene(string name) { return s_sceneBuilders.ContainsKey(name); }
		internal static void QueueLoad(string name, LoadSceneMode mode, AsyncOperation op)
		{
			s_loads.Add(new PendingLoad { name = name, mode = mode, op = op, frame = Time.frameCount + (op != null ? 1 : 0) });
		}
		static void RunLoads()
		{
			foreach (PendingLoad p in s_loads.ToArray())
			{
				if (p.frame > Time.frameCount) continue;
				if (p.op != null && !p.op.allowSceneActivation) { p.op.m_progress = 0.9f; continue; }
				s_loads.Remove(p);
				LoadNow(p.name, p.mode);
				if (p.op != null) p.op.Complete();
			}
		}
		static void LoadNow(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in s_objects.ToArray())
					if (go && go.m_tr.m_parent == null && go.m_scene != s_ddol) DestroyNow(go);
				foreach (SceneData old in s_scenes.ToArray())
				{
					old.loaded = false;
					s_scenes.Remove(old);
					SceneManager.RaiseUnloaded(new Scene(old));
				}
			}
			SceneData sd = NewScene(name);
			if (mode == LoadSceneMode.Single) s_active = sd;
			SceneData prev = s_building;
			s_building = sd;
			PushDefer();
			try { s_sceneBuilders[name](); }
			catch (Exception e) { Debug.LogException(e); }
			finally { s_building = prev; PopDefer(); }
			SceneManager.RaiseLoaded(new Scene(sd), mode);
		}
	}

	public static class Time
	{
		internal static double s_time, s_unscaled;
		public static float time { get { return (float)s_time; } }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get { return (float)s_unscaled; } }
		/// <summary>
		/// Follows the host's summed step times rather than the wall clock, unlike Unity, where
		/// this value keeps advancing during a frame and under a paused timeScale by real elapsed
		/// time.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)s_unscaled; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			// The step is not capped, unlike Unity, which clamps deltaTime to
			// Time.maximumDeltaTime after a long frame.
			deltaTime = dt * timeScale;
			s_time += deltaTime;
			s_unscaled += dt;
		}
		internal static void Reset()
		{
			s_time = s_unscaled = 0;
			deltaTime = unscaledDeltaTime = 0;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
