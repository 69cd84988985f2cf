// Stand-in for UnityEngine coroutines (engine): Coroutine, YieldInstruction, WaitFor*, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { None, NextFrame, Seconds, RealSeconds, EndOfFrame, Coroutine, Operation }

		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal string m_MethodName;
		internal bool m_Done;
		readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
		internal Wait m_Wait;
		int m_YieldFrame;
		double m_ResumeTime;
		Coroutine m_WaitCoroutine;
		AsyncOperation m_WaitOperation;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_MethodName = methodName;
			m_Stack.Add(routine);
		}

		List<Coroutine> m_Waiters;

		internal void Stop()
		{
			if (m_Done) return;
			m_Done = true;
			m_Owner.m_Coroutines.Remove(this);
		}

		// A routine that ran to its end resumes the coroutines waiting on it in the same frame.
		void Finish()
		{
			Stop();
			if (m_Waiters == null) return;
			foreach (Coroutine w in m_Waiters)
				if (!w.m_Done && w.m_Wait == Wait.Coroutine && w.m_WaitCoroutine == this) w.Advance();
			m_Waiters = null;
		}

		// Whether the wait this coroutine yielded is over (the frame loop asks this in its coroutine phase).
		internal bool Ready()
		{
			if (m_Done) return false;
			switch (m_Wait)
			{
				case Wait.NextFrame: return Time.frameCount > m_YieldFrame;
				case Wait.Seconds: return Time.frameCount > m_YieldFrame && Time.timeAsDouble >= m_ResumeTime - 1e-6;
				case Wait.RealSeconds: return Time.frameCount > m_YieldFrame && Time.realtimeSinceStartupAsDouble >= m_ResumeTime - 1e-6;
				case Wait.Coroutine: return m_WaitCoroutine.m_Done;
				case Wait.Operation: return m_WaitOperation.isDone;
				default: return false;
			}
		}

		// Runs the routine until it yields something that has to be waited for, or ends.
		internal void Advance()
		{
			m_Wait = Wait.None;
			while (!m_Done)
			{
				IEnumerator top = m_Stack[m_Stack.Count - 1];
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (m_Done) return;
				if (!more)
				{
					m_Stack.RemoveAt(m_Stack.Count - 1);
					if (m_Stack.Count == 0) Finish();
					continue;
				}
				if (SetWait(top.Current)) return;
			}
		}

		bool SetWait(object y)
		{
			m_YieldFrame = Time.frameCount;
			switch (y)
			{
				case null:
					m_Wait = Wait.NextFrame;
					return true;
				case WaitForSeconds w:
					m_Wait = Wait.Seconds;
					m_ResumeTime = Time.timeAsDouble + w.m_Seconds;
					return true;
				case WaitForEndOfFrame _:
					m_Wait = Wait.EndOfFrame;
					return true;
				case Coroutine c:
					if (c.m_Done) return false;
					m_Wait = Wait.Coroutine;
					m_WaitCoroutine = c;
					(c.m_Waiters ?? (c.m_Waiters = new List<Coroutine>())).Add(this);
					return true;
				case AsyncOperation op:
					m_Wait = Wait.Operation;
					m_WaitOperation = op;
					return true;
				case IEnumerator nested:
					m_Stack.Add(nested);
					return false;
				default:
					m_Wait = Wait.NextFrame;
					return true;
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		/// <summary>
		/// No constructor sets this field, so it stays 0 and a WaitForSeconds here resumes on the
		/// next frame; Unity's WaitForSeconds takes the seconds in its constructor.
		/// </summary>
		internal readonly float m_Seconds;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		/// <summary>
		/// Unity exposes this as the public progress property; here it is internal only, set to 0.9
		/// while a load waits for allowSceneActivation and to 1 by Complete.
		/// </summary>
		internal float m_Progress;

		public bool isDone { get { return m_IsDone; } }
		public bool allowSceneActivation { get; set; } = true;

		internal void Complete()
		{
			m_Progress = 1f;
			m_IsDone = true;
		}
	}
}
