// The start program's content is built in code (engine scenes are not written): small helpers for
// making scene objects, UI elements and assets with plain placeholder art.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Launcher
{
	public static class Build
	{
		/// <summary>A scene object (or, inside a prefab build, an asset object) under parent.</summary>
		public static GameObject Obj(string name, Transform parent = null, bool active = true)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			go.SetActive(active);
			return go;
		}

		/// <summary>A UI object with a RectTransform under parent.</summary>
		public static GameObject UI(string name, Transform parent, bool active = true)
		{
			var go = new GameObject(name, typeof(RectTransform));
			if (parent != null) go.transform.SetParent(parent, false);
			go.SetActive(active);
			return go;
		}

		public static Text Label(string name, Transform parent, string text = "")
		{
			Text t = UI(name, parent).AddComponent<Text>();
			t.text = text;
			return t;
		}

		/// <summary>A button whose onClick runs handler; label, when given, is a child Text.</summary>
		public static Button Button(string name, Transform parent, UnityAction handler, string label = null)
		{
			GameObject go = UI(name, parent);
			go.AddComponent<Image>();
			Button b = go.AddComponent<Button>();
			if (handler != null) b.onClick.AddListener(handler);
			if (label != null) Label("Text", go.transform, label);
			return b;
		}

		public static GameObject Prefab(string name, Action<GameObject> build)
		{
			return Engine.CreatePrefab(name, build);
		}

		public static ActionObjectList List(string name, params ActionObject[] steps)
		{
			var l = Asset<ActionObjectList>(name);
			l.actions.AddRange(steps);
			return l;
		}

		public static T Asset<T>(string name) where T : ScriptableObject
		{
			T a = ScriptableObject.CreateInstance<T>();
			a.name = name;
			return a;
		}
	}
}
