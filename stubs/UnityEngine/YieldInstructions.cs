// Stand-in for Unity's coroutine yield types (Unity engine): YieldInstruction, Coroutine, WaitForSeconds,
// WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction, AsyncOperation and ResourceRequest.
// EngineHost's frame loop decides when a coroutine waiting on one of them goes on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	// A running coroutine (what StartCoroutine returns); yielding it waits until it ends.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;
		internal bool m_finished, m_stopped;
		internal object m_wait;          // what the routine yielded last
		internal int m_waitFrame;        // frame of that yield
		internal double m_resumeTime;    // for WaitForSeconds (scaled time)
		internal readonly List<Coroutine> m_waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_routine = routine;
		}
	}

	// Waits for the given seconds of scaled (simulated) time.
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	// Waits while keepWaiting is true (checked once a frame).
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done;
		internal float m_progress;

		public bool isDone => m_done;
		public float progress => m_done ? 1f : m_progress;

		// Done at the start of the next frame, after running the given work.
		internal void CompleteNextFrame(Action work = null) =>
			EngineHost.NextFrame(() =>
			{
				try { work?.Invoke(); }
				finally { m_done = true; }
			});
	}

	// The asset is loaded at once; the request reports done on the next frame.
	public class ResourceRequest : AsyncOperation
	{
		internal Object m_asset;
		public Object asset => m_asset;
	}
}
