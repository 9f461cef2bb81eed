// Unity engine stand-in: UnityEvent and UnityAction. Listeners added while authoring (inside Engine.CreatePrefab,
// Engine.AssetScope or a scene builder) count as persistent, like inspector-wired ones: Instantiate copies them
// (retargeted onto the clone) and RemoveAllListeners keeps them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] internal List<Delegate> m_calls = new List<Delegate>(), m_persistent = new List<Delegate>();
		public void RemoveAllListeners() { m_calls.Clear(); m_calls.AddRange(m_persistent); }
		protected void Add(Delegate d)
		{
			m_calls.Add(d);
			if (Engine.Authoring) m_persistent.Add(d);
		}
		protected void Remove(Delegate d) { m_calls.Remove(d); m_persistent.Remove(d); }
		protected Delegate[] Calls { get { return m_calls.ToArray(); } }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke() { foreach (Delegate d in Calls) ((UnityAction)d)(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0) { foreach (Delegate d in Calls) ((UnityAction<T0>)d)(arg0); }
	}
}
