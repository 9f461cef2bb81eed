// Unity engine stand-in: scenes (SceneManager, Scene); the loading itself runs in Engine.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	sealed class SceneData
	{
		public string name;
		public int handle;
		public bool loaded;
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		readonly SceneData m_d;
		internal Scene(SceneData d) { m_d = d; }
		public string name { get { return m_d?.name; } }
		public int handle { get { return m_d?.handle ?? 0; } }
		public bool isLoaded { get { return m_d != null && m_d.loaded; } }
		public bool IsValid() { return m_d != null; }
		public GameObject[] GetRootGameObjects()
		{
			var l = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects()) if (go.m_tr.m_parent == null && go.m_scene == m_d) l.Add(go);
			return l.ToArray();
		}
		public static bool operator ==(Scene a, Scene b) { return a.m_d == b.m_d; }
		public static bool operator !=(Scene a, Scene b) { return a.m_d != b.m_d; }
		public override bool Equals(object o) { return o is Scene s && s.m_d == m_d; }
		public override int GetHashCode() { return handle; }
	}

	// LoadScene applies at the end of the current frame, LoadSceneAsync at the end of the next one.
	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		internal static void RaiseLoaded(Scene s, LoadSceneMode m) { sceneLoaded?.Invoke(s, m); }
		internal static void RaiseUnloaded(Scene s) { sceneUnloaded?.Invoke(s); }
		internal static void ResetEvents() { sceneLoaded = null; sceneUnloaded = null; }

		public static Scene GetActiveScene() { return new Scene(Engine.s_active); }
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (Check(sceneName)) Engine.QueueLoad(sceneName, mode, null);
		}
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (!Check(sceneName)) return null;
			var op = new AsyncOperation();
			Engine.QueueLoad(sceneName, mode, op);
			return op;
		}
		static bool Check(string name)
		{
			if (Engine.HasScene(name)) return true;
			Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered with the engine.");
			return false;
		}
	}
}
