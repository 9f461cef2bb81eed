// Unity engine stand-in: immediate-mode GUI. Each drawn text goes to Engine.GuiLines for the frame;
// GUILayout.Button returns true once for a text the host clicked with Engine.ClickGui.

namespace UnityEngine
{
	public sealed class GUILayoutOption { }

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		internal static void BeginPass() { color = Color.white; matrix = Matrix4x4.identity; }
		internal static void Reset() { BeginPass(); }

		internal static void Add(string kind, string text) { Engine.s_guiLines.Add(kind + text); }
		internal static bool Clicked(string text)
		{
			Add("[button] ", text);
			int i = Engine.s_guiClicks.IndexOf(text);
			if (i < 0) return false;
			Engine.s_guiClicks.RemoveAt(i);
			return true;
		}
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Add("", text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
	}

	public static class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
	}
}
