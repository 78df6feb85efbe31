// Stand-in for the engine (UnityEngine): MonoBehaviour (Invoke, coroutines) and Coroutine.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_EnabledCalled;

		public void Invoke(string methodName, float time) { Engine.Invokes.Add(new Engine.PendingInvoke { m_Target = this, m_Method = methodName, m_Due = Time.time + time, m_Order = Engine.InvokeOrder++ }); }
		public void CancelInvoke() { Engine.Invokes.RemoveAll(i => i.m_Target == (object)this); }
		public void CancelInvoke(string methodName) { Engine.Invokes.RemoveAll(i => i.m_Target == (object)this && i.m_Method == methodName); }

		// Runs to its first yield at once; the engine resumes it each frame after Update.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { m_Routine = routine, m_Owner = this };
			// Unity logs this as an error and returns null; this stub logs it through Engine.Log
			// and returns a Coroutine already marked done.
			if (!m_GameObject.activeInHierarchy)
			{
				Engine.Log("log: Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				c.m_Done = true;
				return c;
			}
			Engine.Coroutines.Add(c);
			c.Step();
			return c;
		}
	}

	public sealed class Coroutine
	{
		internal IEnumerator m_Routine;
		internal MonoBehaviour m_Owner;
		internal bool m_Done;
		internal object m_Wait;
		internal int m_Frame;

		internal bool Ready
		{
			get
			{
				if (m_Frame == Engine.Frame) return false;
				if (m_Wait is Coroutine) return ((Coroutine)m_Wait).m_Done;
				if (m_Wait is WWW) return ((WWW)m_Wait).isDone;
				return true;
			}
		}

		internal void Step()
		{
			m_Frame = Engine.Frame;
			bool more = false;
			try { more = m_Routine.MoveNext(); }
			catch (System.Exception e) { Engine.LogException(e); }
			m_Wait = more ? m_Routine.Current : null;
			m_Done = !more;
		}
	}
}
