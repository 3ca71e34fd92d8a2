// Stand-in for UnityEngine.MonoBehaviour (Unity engine): base of the game's scripts; coroutines and Invoke,
// run by EngineHost's frame loop on simulated time.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal int m_runningCoroutines;

		// Runs the first step at once, as Unity; null when the object is inactive.
		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);

		public void StopCoroutine(IEnumerator routine) => EngineHost.StopCoroutines(this, routine);

		public void StopCoroutine(Coroutine routine) => EngineHost.StopCoroutine(routine);

		public void StopAllCoroutines() => EngineHost.StopCoroutines(this, null);

		public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1f);

		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			EngineHost.AddInvoke(this, methodName, time, repeatRate);

		public void CancelInvoke() => EngineHost.CancelInvokes(this, null);

		public void CancelInvoke(string methodName) => EngineHost.CancelInvokes(this, methodName);

		public bool IsInvoking(string methodName) => EngineHost.IsInvoking(this, methodName);
	}
}
