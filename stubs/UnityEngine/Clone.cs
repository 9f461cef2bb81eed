// Unity engine stand-in: Instantiate, copying serialized fields the way Unity's serializer does and
// remapping references into the original hierarchy onto the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		static readonly Assembly s_own = typeof(Object).Assembly;

		internal static Object Instantiate(Object original, Transform parent, bool worldStays, bool posed, Vector3 pos, Quaternion rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.m_go;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			if (src == null) return CloneAsset(original, map);
			GameObject root;
			Engine.PushDefer();
			try
			{
				root = CloneTree(src, map);
				foreach (var kv in new List<KeyValuePair<Object, Object>>(map))
					if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, typeof(Component), map);
				root.m_name = src.m_name + "(Clone)";
				Transform t = root.m_tr;
				if (posed)
				{
					if (parent != null) t.SetParent(parent, false);
					t.position = pos;
					t.rotation = rot;
				}
				else if (parent == null) { if (src.m_tr.m_parent != null) { t.m_lp = src.m_tr.position; t.m_lr = src.m_tr.rotation; } }
				else
				{
					if (worldStays) { t.m_lp = src.m_tr.position; t.m_lr = src.m_tr.rotation; t.m_ls = src.m_tr.lossyScale; }
					t.SetParent(parent, worldStays);
				}
			}
			finally { Engine.PopDefer(); }
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.m_name, src.m_tr is RectTransform) { layer = src.layer, tag = src.tag };
			go.m_active = src.m_active;
			map[src] = go;
			Transform s = src.m_tr, d = go.m_tr;
			d.m_lp = s.m_lp; d.m_lr = s.m_lr; d.m_ls = s.m_ls;
			if (s is RectTransform) CopyFields(s, d, typeof(Transform), map);
			map[s] = d;
			for (int i = 1; i < src.m_comps.Count; i++)
			{
				Component c = src.m_comps[i];
				if (!c.m_destroyed) map[c] = go.AddRaw(c.GetType());
			}
			foreach (Transform ch in s.m_children)
			{
				GameObject cc = CloneTree(ch.m_go, map);
				cc.m_tr.m_parent = d;
				d.m_children.Add(cc.m_tr);
			}
			return go;
		}

		static Object CloneAsset(Object src, Dictionary<Object, Object> map)
		{
			Object dst;
			if (src is ScriptableObject)
			{
				dst = (Object)Activator.CreateInstance(src.GetType(), true);
				CopyFields(src, dst, typeof(ScriptableObject), map);
			}
			else
			{
				dst = (Object)MemberwiseCloner.Invoke(src, null);
				dst.NewId();
				CopyFields(src, dst, typeof(Object), map);
			}
			dst.m_name = src.m_name + "(Clone)";
			return dst;
		}
		static readonly MethodInfo MemberwiseCloner = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static void CopyFields(object src, object dst, Type stop, Dictionary<Object, Object> map, int depth = 0)
		{
			for (Type t = src.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) f.SetValue(dst, Copy(f.GetValue(src), map, depth));
		}
		// The stand-in's own types copy all their state; game types follow Unity's rules.
		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (f.DeclaringType.Assembly == s_own) return true;
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && CanSerialize(f.FieldType);
		}
		static bool CanSerialize(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(t.GetGenericArguments()[0]);
			if (t.Assembly == s_own) return true;
			if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
		}
		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			// A null field stays null on the clone, unlike Unity's serializer, which turns null
			// arrays, lists and serializable class fields into empty or default instances.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Array a)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth), i);
				return r;
			}
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
			{
				if (v is IDictionary d) return Activator.CreateInstance(t, d);
				var l = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) l.Add(Copy(x, map, depth));
				return l;
			}
			if (t.IsValueType && t.Assembly == s_own) return v;
			if (depth >= 10 || !CanSerialize(t)) return t.IsValueType ? v : null;
			// The copy is built from the value's runtime type, unlike Unity, which without
			// SerializeReference rebuilds a field as its declared type and drops data held only by
			// a subclass.
			object n = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, n, typeof(object), map, depth + 1);
			if (v is Events.UnityEventBase ev)
				foreach (Delegate d in ev.m_persistent)
				{
					Delegate c = d.Target is Object tg && map.TryGetValue(tg, out Object to) ? Delegate.CreateDelegate(d.GetType(), to, d.Method) : d;
					((Events.UnityEventBase)n).m_calls.Add(c);
					((Events.UnityEventBase)n).m_persistent.Add(c);
				}
			return n;
		}
	}
}
