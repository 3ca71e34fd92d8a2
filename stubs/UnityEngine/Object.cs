// Stand-in for UnityEngine.Object (Unity engine): base of every engine object. Instance id, name, hideFlags,
// Unity's comparison (a destroyed object equals null), and the static Destroy / Instantiate / Find calls.
using System;

namespace UnityEngine
{
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
	}

	public class Object
	{
		static int s_nextId;
		int m_id = ++s_nextId;
		internal string m_name = "";
		internal bool m_destroyed;

		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => m_name;
		internal virtual void SetName(string value) => m_name = value;

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() => m_id;

		public override string ToString() => name + " (" + GetType().FullName + ")";

		internal Object CloneShallow()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_id = ++s_nextId;
			return copy;
		}

		internal static bool IsNull(Object o) => (object)o == null || o.m_destroyed;

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) => !(x == y);

		public static implicit operator bool(Object exists) => !IsNull(exists);

		// Destroyed at the end of the current frame (or of the next one when called between frames).
		public static void Destroy(Object obj) => EngineHost.DestroyLater(obj);

		public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (IsNull(go)) return;
			if (go.transform.m_parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_scene = SceneManagement.SceneManager.DontDestroyOnLoadHandle;
		}

		// Active objects only, as Unity.
		public static Object FindObjectOfType(Type type) => EngineHost.FindFirst(type);

		public static T FindObjectOfType<T>() where T : Object => (T)EngineHost.FindFirst(typeof(T));

		public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.FindAll(typeof(T)).ConvertAll(o => (T)o).ToArray();

		public static Object Instantiate(Object original) => SerializedState.Instantiate(original, null, null);

		public static T Instantiate<T>(T original) where T : Object => (T)SerializedState.Instantiate(original, null, null);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
			(T)SerializedState.Instantiate(original, position, rotation);
	}
}
