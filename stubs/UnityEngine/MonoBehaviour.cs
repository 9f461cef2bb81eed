// Unity engine stand-in: MonoBehaviour (coroutines), Coroutine, yield instructions, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_awoken, m_on, m_started, m_dying;

		public Coroutine StartCoroutine(IEnumerator routine) { return StartRoutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1) ?? Engine.FindMethod(GetType(), methodName, 0);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
				return null;
			}
			object r = Engine.Invoke(m, this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return r is IEnumerator e ? StartRoutine(e, methodName) : null;
		}
		Coroutine StartRoutine(IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (m_dying || m_destroyed || !m_go.activeInHierarchy || m_go.m_asset)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!", this);
				return null;
			}
			var co = new Coroutine { m_owner = this, m_root = routine, m_method = methodName };
			co.m_stack.Add(routine);
			Engine.s_routines.Add(co);
			co.Advance();
			return co;
		}
		public void StopCoroutine(IEnumerator routine) { Stop(c => c.m_root == routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_owner == this) routine.Finish(); }
		public void StopCoroutine(string methodName) { Stop(c => c.m_method == methodName); }
		public void StopAllCoroutines() { Stop(c => true); }
		void Stop(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in Engine.s_routines.ToArray())
				if (!c.m_done && c.m_owner == this && match(c)) c.Finish();
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, Async, Routine }
		internal MonoBehaviour m_owner;
		internal IEnumerator m_root;
		internal string m_method;
		internal readonly List<IEnumerator> m_stack = new List<IEnumerator>();
		internal readonly List<Coroutine> m_waiters = new List<Coroutine>();
		internal Wait m_kind;
		internal int m_frame, m_pass;
		internal double m_until;
		internal AsyncOperation m_op;
		internal bool m_done;

		internal Coroutine() { }

		// Runs the routine until its next yield and records what it waits for.
		internal void Advance()
		{
			m_pass = Engine.s_pass;
			while (!m_done)
			{
				IEnumerator e = m_stack[m_stack.Count - 1];
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex)
				{
					Debug.LogException(ex, m_owner);
					Finish();
					return;
				}
				if (m_done) return;
				if (!more)
				{
					m_stack.RemoveAt(m_stack.Count - 1);
					if (m_stack.Count == 0) { Finish(); return; }
					continue;
				}
				object y = e.Current;
				m_frame = Time.frameCount;
				switch (y)
				{
					case Coroutine c:
						if (c.m_done) continue;
						m_kind = Wait.Routine;
						c.m_waiters.Add(this);
						return;
					case IEnumerator nested:
						m_stack.Add(nested);
						continue;
					case WaitForSeconds w:
						m_kind = Wait.Seconds;
						m_until = Time.s_time + w.m_Seconds;
						return;
					case WaitForEndOfFrame _:
						m_kind = Wait.EndOfFrame;
						return;
					case AsyncOperation op:
						if (op.isDone) continue;
						m_kind = Wait.Async;
						m_op = op;
						return;
					default:
						m_kind = Wait.Frame;
						return;
				}
			}
		}
		internal void Finish()
		{
			if (m_done) return;
			m_done = true;
			m_stack.Clear();
			foreach (Coroutine w in m_waiters.ToArray())
				if (!w.m_done && w.m_kind == Wait.Routine) w.Advance();
			m_waiters.Clear();
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_until = -1f;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (m_until < 0f) m_until = Time.realtimeSinceStartup + waitTime;
				bool wait = Time.realtimeSinceStartup < m_until - 1e-6f;
				if (!wait) m_until = -1f;
				return wait;
			}
		}
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_pred;
		public WaitUntil(Func<bool> predicate) { m_pred = predicate; }
		public override bool keepWaiting { get { return !m_pred(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_pred;
		public WaitWhile(Func<bool> predicate) { m_pred = predicate; }
		public override bool keepWaiting { get { return m_pred(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done;
		internal float m_progress;
		public bool isDone { get { return m_done; } }
		public float progress { get { return m_done ? 1f : m_progress; } }
		public bool allowSceneActivation { get; set; } = true;
		internal void Complete() { m_done = true; }
	}
}
