// Stand-in for UnityEngine.GameObject (Unity engine): holds components (a Transform first), active state, layer;
// AddComponent runs Awake/OnEnable when active; SendMessage/BroadcastMessage find methods by name (private too).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal readonly Transform m_transform;
		internal bool m_activeSelf = true;
		// Scene handle of a root object (see SceneManager); children follow their root.
		internal int m_scene;
		// Outside every scene (a prefab asset, or an object being built): no messages, not found, not active.
		internal bool m_limbo;
		int m_layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			m_name = name;
			m_transform = new Transform();
			Attach(m_transform);
			m_scene = SceneManagement.SceneManager.SceneForNewObject();
			EngineHost.Register(this);
		}

		public GameObject gameObject => this;
		public Transform transform => m_transform;

		public int layer { get => m_layer; set => m_layer = value; }

		public bool activeSelf => m_activeSelf;

		public bool activeInHierarchy => !m_destroyed && ActiveInOwnHierarchy && !RootObject.m_limbo;

		// Active flags of this object and its parents, whether or not it lies in a scene.
		internal bool ActiveInOwnHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.m_gameObject.m_activeSelf) return false;
				return true;
			}
		}

		internal GameObject RootObject
		{
			get
			{
				Transform t = m_transform;
				while (t.m_parent != null) t = t.m_parent;
				return t.m_gameObject;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			EngineHost.Changed();
			EngineHost.Refresh(this, true);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			Component c = AddComponentRaw(componentType);
			EngineHost.Refresh(this, false);
			return c;
		}

		// Adds the component (and those its [RequireComponent] asks for) without running any message.
		internal Component AddComponentRaw(Type type)
		{
			if (type == typeof(Transform)) return m_transform;
			if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: cannot add a component of type " + type.Name + " to '" + name + "'.");
				return null;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type needed in new[] { req.m_Type0, req.m_Type1 })
					if (needed != null && GetComponent(needed) == null) AddComponentRaw(needed);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			EngineHost.Changed();
			return c;
		}

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in m_components)
				if (!c.m_destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			var list = new List<T>();
			CollectInChildren(list, false, true);
			return list.Count > 0 ? list[0] : default;
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			CollectInChildren(list, includeInactive, false);
			return list.ToArray();
		}

		// Depth first: this object's components, then each child's.
		void CollectInChildren<T>(List<T> list, bool includeInactive, bool firstOnly)
		{
			if (m_destroyed || (!includeInactive && !ActiveInOwnHierarchy)) return;
			foreach (Component c in m_components)
				if (!c.m_destroyed && c is T t)
				{
					list.Add(t);
					if (firstOnly) return;
				}
			foreach (Transform child in m_transform.m_children.ToArray())
			{
				child.m_gameObject.CollectInChildren(list, includeInactive, firstOnly);
				if (firstOnly && list.Count > 0) return;
			}
		}

		// Calls the method on every component of this object (inactive objects get nothing, as Unity).
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			if (!EngineHost.SendToObject(this, methodName, value, false) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Calls the method on every component of this object and of its active children.
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			if (!EngineHost.SendToObject(this, methodName, value, true) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
	}
}
