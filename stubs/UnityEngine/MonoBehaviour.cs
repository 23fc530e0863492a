// Stand-in for Unity's engine (UnityEngine): MonoBehaviour, its life cycle state, coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Live, m_Started;   // Awake called, OnEnable called (no OnDisable since), Start called

		internal override void EnabledChanged() => Engine.Sync(this);

		// runs to its first yield at once, as Unity does
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			Engine.coroutines.Add(co);
			Engine.Step(co);
			return co;
		}
		public void StopCoroutine(Coroutine routine) => routine?.Stop();

		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.PendingInvoke { target = this, method = methodName, due = Time.time + time });
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal bool m_Done, m_Nested;
		internal object m_Wait;          // what the last yield returned
		internal int m_WaitFrame;        // frame of the last yield
		internal float m_WaitUntil;      // game time for WaitForSeconds
		internal Coroutine m_Waiter;     // the coroutine that waits for this one

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Routine = routine; }

		internal void Stop()
		{
			m_Done = true;
			if (m_Wait is Coroutine child && child.m_Nested) child.Stop();
		}
	}
}
