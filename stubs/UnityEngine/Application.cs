// Unity engine stand-in: Debug, Application, PlayerPrefs, Screen, Cursor, QualitySettings, Resources.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

	public static class Debug
	{
		public static bool isDebugBuild { get { return Engine.DebugBuild; } }
		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void Log(object message, Object context) { Write(LogType.Log, message, null); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, null); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message, null); }
		public static void LogException(Exception exception) { LogException(exception, null); }
		public static void LogException(Exception exception, Object context)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}
		static void Write(LogType type, object message, string trace)
		{
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Warning ? "Warning: " : type == LogType.Log ? "" : type == LogType.Exception ? "Exception: " : "Error: ";
			Console.Out.WriteLine(prefix + text);
			if (Application.Listening) Application.RaiseLog(text, trace ?? new StackTrace(2, true).ToString(), type);
		}
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static bool Listening { get { return logMessageReceived != null; } }
		internal static void RaiseLog(string condition, string trace, LogType type) { logMessageReceived?.Invoke(condition, trace, type); }

		public static string persistentDataPath { get { return Engine.DataPath; } }
		public static string version
		{
			get { string v = Environment.GetEnvironmentVariable("GARDEN_VERSION"); return string.IsNullOrEmpty(v) ? "1.0.0" : v; }
		}
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static NetworkReachability internetReachability { get { return Engine.Reachability; } }
		/// <summary>
		/// Stored only; nothing here caps the frame rate as Unity does.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Only sets Engine.QuitRequested; Unity's player shuts the application down.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; }
		/// <summary>
		/// Only logs the address; Unity opens it with the system's handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	// Values live in memory and are written to <data path>/playerprefs.txt by Save (and on quit/Engine.Reset).
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> s_data;
		static bool s_dirty;
		static string FilePath { get { return Path.Combine(Engine.DataPath, "playerprefs.txt"); } }
		static Dictionary<string, object> Data
		{
			get
			{
				if (s_data != null) return s_data;
				s_data = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Uri.UnescapeDataString(p[1]), val = Uri.UnescapeDataString(p[2]);
						if (p[0] == "i") s_data[key] = int.Parse(val);
						else if (p[0] == "f") s_data[key] = float.Parse(val, System.Globalization.CultureInfo.InvariantCulture);
						else s_data[key] = val;
					}
				return s_data;
			}
		}
		static T Get<T>(string key, T def) { return Data.TryGetValue(key, out object v) && v is T t ? t : def; }
		static void Set(string key, object v) { Data[key] = v; s_dirty = true; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void Save()
		{
			if (s_data == null || !s_dirty) return;
			var sb = new StringBuilder();
			foreach (var kv in s_data)
			{
				string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
				sb.Append(t).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(v)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
			s_dirty = false;
		}
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	// Like the Unity player, the window's size and mode are kept in PlayerPrefs for the next start.
	public static class Screen
	{
		const string W = "Screenmanager Resolution Width", H = "Screenmanager Resolution Height", F = "Screenmanager Fullscreen mode";
		/// <summary>
		/// Read from the saved preference rather than from a live window, as in Unity.
		/// </summary>
		public static int width { get { return PlayerPrefs.GetInt(W, 1920); } }
		public static int height { get { return PlayerPrefs.GetInt(H, 1080); } }
		public static bool fullScreen { get { return PlayerPrefs.GetInt(F, 1) == 1; } set { PlayerPrefs.SetInt(F, value ? 1 : 0); } }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		/// <summary>
		/// A fixed pair of modes; Unity lists the display's supported modes.
		/// </summary>
		public static Resolution[] resolutions
		{
			get { return new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } }; }
		}
		/// <summary>
		/// Only stores the values; nothing is resized, unlike Unity.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { PlayerPrefs.SetInt(W, w); PlayerPrefs.SetInt(H, h); fullScreen = full; }
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}

	public static class QualitySettings
	{
		static int s_level = 5;
		public static string[] names { get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; } }
		public static int vSyncCount { get; set; } = 1;
		public static int GetQualityLevel() { return s_level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_level = Mathf.Clamp(index, 0, names.Length - 1); }
		internal static void Reset() { s_level = 5; vSyncCount = 1; }
	}

	public static class Resources
	{
		/// <summary>
		/// Looks up objects placed in Engine.s_resources; Unity loads assets from Resources
		/// folders.
		/// </summary>
		public static Object Load(string path) { return Engine.s_resources.TryGetValue(path, out Object o) ? o : null; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			if (o == null || systemTypeInstance.IsInstanceOfType(o)) return o;
			return o is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance) ? go.GetComponent(systemTypeInstance) : null;
		}
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
	}
}
