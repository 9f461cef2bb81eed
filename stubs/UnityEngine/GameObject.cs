// Unity engine stand-in: GameObject, Component, Behaviour (components, activity, tags, messages).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_comps = new List<Component>();
		internal Transform m_tr;
		internal bool m_active = true, m_asset, m_deferred, m_dying;
		internal SceneData m_scene;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool rect)
		{
			m_name = name;
			m_tr = rect ? new RectTransform() : new Transform();
			m_tr.m_go = this;
			m_comps.Add(m_tr);
			Engine.OnCreate(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_tr; } }
		/// <summary>
		/// Any integer is kept, unlike Unity, which rejects a layer outside 0 to 31 with an error.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Accepts any string and turns null into Untagged, unlike Unity, which throws for a tag
		/// not defined in the project's tag list.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
		public bool CompareTag(string tag) { return m_tag == tag; }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return m_active && (m_tr.m_parent == null || m_tr.m_parent.m_go.activeInHierarchy); } }
		public Scene scene { get { return new Scene(m_tr.root.m_go.m_scene); } }

		public void SetActive(bool value)
		{
			if (m_active == value) return;
			m_active = value;
			Engine.SyncTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return null;
			if (type == typeof(RectTransform)) { ToRect(); return m_tr; }
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: '" + type.Name + "' is not a component type.");
				return null;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			// Adds the component even when one of that type is already present, unlike Unity,
			// which refuses a second one for a type marked DisallowMultipleComponent.
			Component c = AddRaw(type);
			if (c is MonoBehaviour mb) Engine.Sync(mb);
			return c;
		}
		internal Component AddRaw(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_go = this;
			m_comps.Add(c);
			if (c is MonoBehaviour mb && !m_asset) Engine.Register(mb);
			return c;
		}
		// Swaps the plain Transform for a RectTransform, keeping pose and hierarchy.
		internal void ToRect()
		{
			if (m_tr is RectTransform) return;
			Transform old = m_tr;
			var rt = new RectTransform { m_go = this, m_lp = old.m_lp, m_lr = old.m_lr, m_ls = old.m_ls, m_parent = old.m_parent };
			rt.m_children.AddRange(old.m_children);
			foreach (Transform ch in rt.m_children) ch.m_parent = rt;
			if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
			m_comps[0] = rt;
			m_tr = rt;
			old.m_destroyed = true;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_comps)
				if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { var l = new List<T>(); Collect(l, false, true); return l.ToArray(); }

		void Collect<T>(List<T> res, bool children, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_comps)
				if (!c.m_destroyed && c is T t) res.Add(t);
			if (children)
				foreach (Transform ch in m_tr.m_children.ToArray()) ch.m_go.Collect(res, true, includeInactive);
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var l = new List<T>();
			Collect(l, true, includeInactive);
			return l.Count > 0 ? l[0] : default;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(l, true, includeInactive); return l.ToArray(); }
		public T GetComponentInParent<T>(bool includeInactive)
		{
			for (Transform t = m_tr; t != null; t = t.m_parent)
				if (includeInactive || t.m_go.activeInHierarchy)
				{
					T c = t.m_go.GetComponent<T>();
					if (c != null) return c;
				}
			return default;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool got = false;
			if (activeInHierarchy)
				foreach (Component c in m_comps.ToArray())
					if (c is MonoBehaviour mb && !mb.m_destroyed) got |= Engine.CallWith(mb, methodName, value);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			bool rootOnly = name.StartsWith("/");
			string path = rootOnly ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (go.m_name != first || (rootOnly && go.m_tr.m_parent != null)) continue;
				Transform t = slash < 0 ? go.m_tr : go.m_tr.Find(path.Substring(slash + 1));
				if (t != null && t.m_go.activeInHierarchy) return t.m_go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_go;
		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go.m_tr; } }
		public string tag { get { return m_go.tag; } set { m_go.tag = value; } }
		public bool CompareTag(string tag) { return m_go.CompareTag(tag); }

		public T GetComponent<T>() { return m_go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_go.GetComponentInParent<T>(false); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled == value) return; m_Enabled = value; if (this is MonoBehaviour mb) Engine.Sync(mb); }
		}
		public bool isActiveAndEnabled { get { return m_Enabled && m_go != null && m_go.activeInHierarchy; } }
	}
}
