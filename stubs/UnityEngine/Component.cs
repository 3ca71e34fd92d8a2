// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine): a part of a GameObject; the
// lookups forward to its GameObject. Behaviour.enabled runs OnEnable/OnDisable. Also MissingComponentException.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		// Lifecycle state kept by EngineHost: Awake done, OnEnable sent (active and enabled), Start done.
		internal bool m_awoken, m_enabledNotified, m_started;

		public GameObject gameObject => m_gameObject;
		public Transform transform => m_gameObject?.m_transform;

		internal override string GetName() => m_gameObject != null ? m_gameObject.m_name : m_name;
		internal override void SetName(string value)
		{
			if (m_gameObject != null) m_gameObject.m_name = value;
			else m_name = value;
		}

		internal virtual bool IsEnabled => true;

		public T GetComponent<T>() => m_gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get => m_enabled;
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (m_gameObject != null) EngineHost.RefreshComponent(this);
			}
		}

		internal override bool IsEnabled => m_enabled;

		// True between OnEnable and OnDisable: the engine clears it before it sends OnDisable.
		public bool isActiveAndEnabled => m_enabledNotified;
	}

	public class MissingComponentException : Exception
	{
		public MissingComponentException(string message) : base(message) { }
	}
}
