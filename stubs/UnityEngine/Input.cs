// Unity engine stand-in: Input read by the game, KeyCode, and InputFeed, the host's side (not part of Unity).
//
// InputFeed.Press/Release(KeyCode), PressMouse/ReleaseMouse(button), MousePosition:
// changes made between frames show up in the next Engine.Step; GetKeyDown/GetKeyUp (and the mouse
// equivalents) are true for exactly that frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2,
	}

	public static class Input
	{
		public static bool multiTouchEnabled { get; set; } = true;
		/// <summary>
		/// Returns the position exactly as InputFeed.MousePosition set it, z included, whereas in
		/// Unity the z component of Input.mousePosition is always 0.
		/// </summary>
		public static Vector3 mousePosition { get { return InputFeed.s_mouse; } }
		public static bool anyKey { get { return InputFeed.s_held.Count > 0; } }
		public static bool anyKeyDown { get { return InputFeed.s_down.Count > 0; } }
		public static bool GetKey(KeyCode key) { return InputFeed.s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return InputFeed.s_down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return InputFeed.s_up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(Key(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Key(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(Key(name)); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		static Dictionary<string, KeyCode> s_names;
		// Unity key names: "a", "1", "left shift", "right ctrl", "up", "f1", "mouse 0", "escape", ...
		static KeyCode Key(string name)
		{
			if (s_names == null)
			{
				s_names = new Dictionary<string, KeyCode>();
				foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
				{
					string n = k.ToString();
					if (n.StartsWith("Alpha")) n = n.Substring(5);
					else if (n.EndsWith("Arrow")) n = n.Substring(0, n.Length - 5);
					else if (n.StartsWith("Mouse")) n = "mouse " + n.Substring(5);
					else if (n.StartsWith("Left") || n.StartsWith("Right"))
						n = (n.StartsWith("Left") ? "left " : "right ") + n.Substring(n.StartsWith("Left") ? 4 : 5).Replace("Control", "ctrl");
					s_names[n.ToLowerInvariant()] = k;
				}
			}
			if (s_names.TryGetValue(name, out KeyCode key)) return key;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}

	public static class InputFeed
	{
		internal static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_nextDown = new HashSet<KeyCode>(), s_nextUp = new HashSet<KeyCode>();
		internal static Vector3 s_mouse;

		public static Vector3 MousePosition { get { return s_mouse; } set { s_mouse = value; } }
		public static void Press(KeyCode key)
		{
			if (s_held.Add(key)) s_nextDown.Add(key);
		}
		public static void Release(KeyCode key)
		{
			if (s_held.Remove(key)) s_nextUp.Add(key);
		}
		public static void PressMouse(int button) { Press(KeyCode.Mouse0 + button); }
		public static void ReleaseMouse(int button) { Release(KeyCode.Mouse0 + button); }

		internal static void BeginFrame()
		{
			s_down.Clear(); s_down.UnionWith(s_nextDown); s_nextDown.Clear();
			s_up.Clear(); s_up.UnionWith(s_nextUp); s_nextUp.Clear();
		}
		internal static void Reset()
		{
			s_held.Clear(); s_down.Clear(); s_up.Clear(); s_nextDown.Clear(); s_nextUp.Clear();
			s_mouse = Vector3.zero;
			Input.multiTouchEnabled = true;
		}
	}
}
