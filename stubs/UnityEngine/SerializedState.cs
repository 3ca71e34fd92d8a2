// Part of the Unity engine stand-in (no Unity type of its own): the serialized state that Unity keeps natively.
// - Instantiate: deep copy of a GameObject hierarchy (or a component's, or a ScriptableObject). Every field of
//   the components is copied (public, [SerializeField] and private; not readonly or [NonSerialized]) when it
//   holds serializable data: values, strings, engine objects, arrays/lists, [Serializable] classes (deep
//   copied). References to objects inside the copied hierarchy point to the copies; others are kept. Fields of
//   other kinds (delegates, dictionaries, enumerators, ...) keep the fresh instance's value, as Unity.
// - Fill: on an object built from a scene or a Resources asset, each public or [SerializeField] field left unset
//   gets what Unity leaves after loading: "" for a string, an empty array or list, a new instance of a
//   [Serializable] class; a GameObject or component reference gets a blank placeholder child named after the
//   field carrying that component (other engine assets a blank instance), down to a bounded depth. Abstract
//   types and interfaces stay null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class SerializedState
	{
		const int PlaceholderDepth = 3;
		const int PlainDepth = 7;

		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		// Instance fields of the type and its bases, down to the engine's own base classes.
		internal static FieldInfo[] Fields(Type type)
		{
			if (s_fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
			return s_fields[type] = list.ToArray();
		}

		static bool IsEngineBase(Type t) =>
			t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) ||
			t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(GameObject);

		static bool IsSerialized(FieldInfo f) =>
			!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

		internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		// A [Serializable] class of the game's (not an engine object, not a .NET type).
		internal static bool IsPlainSerializable(Type t) =>
			t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) &&
			t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");

		internal static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		// ---------------------------------------------------------------- Instantiate

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject source = original as GameObject ?? (original as Component)?.m_gameObject;
			Object copy;
			if (source != null)
			{
				GameObject clone = CloneTree(source, null, map);
				clone.m_name = source.m_name + "(Clone)";
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
				if (position.HasValue) clone.m_transform.m_localPosition = position.Value;
				if (rotation.HasValue) clone.m_transform.m_localRotation = rotation.Value;
				clone.m_limbo = false;
				clone.m_scene = SceneManager.SceneForNewObject();
				EngineHost.Changed();
				EngineHost.Refresh(clone, true);
				return (Object)map[original];
			}
			if (original is ScriptableObject)
			{
				copy = (Object)New(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map, 0);
			}
			else copy = original.CloneShallow();
			copy.m_name = original.m_name + "(Clone)";
			if (copy is ScriptableObject asset) EngineHost.AwakeAsset(asset);
			return copy;
		}

		// New objects and components (fresh instances, no messages) mirroring the source hierarchy.
		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(source.m_name);
			go.m_limbo = parent == null;
			go.m_activeSelf = source.m_activeSelf;
			go.layer = source.layer;
			go.hideFlags = source.hideFlags;
			map[source] = go;
			Transform from = source.m_transform, to = go.m_transform;
			map[from] = to;
			if (parent == null)
			{
				to.m_localPosition = from.position;
				to.m_localRotation = from.rotation;
			}
			else
			{
				to.m_localPosition = from.m_localPosition;
				to.m_localRotation = from.m_localRotation;
				to.m_parent = parent;
				parent.m_children.Add(to);
			}
			to.m_localScale = from.m_localScale;
			foreach (Component c in source.m_components)
				if (!(c is Transform) && !c.m_destroyed)
				{
					var copy = (Component)Activator.CreateInstance(c.GetType(), true);
					if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
					go.Attach(copy);
					map[c] = copy;
				}
			foreach (Transform child in from.m_children)
				if (!child.m_gameObject.m_destroyed) CloneTree(child.m_gameObject, to, map);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
				if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Copyable(f.FieldType))
					f.SetValue(to, CloneValue(f.GetValue(from), map, depth));
		}

		static bool Copyable(Type t) =>
			t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray || IsList(t) || IsPlainSerializable(t);

		static object CloneValue(object value, Dictionary<object, object> map, int depth)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out object copy) ? copy : o;
				case string _: return value;
				case Array array:
					Type element = array.GetType().GetElementType();
					if (element.IsValueType || element == typeof(string) || array.Rank != 1) return array.Clone();
					Array newArray = Array.CreateInstance(element, array.Length);
					for (int i = 0; i < array.Length; i++) newArray.SetValue(CloneValue(array.GetValue(i), map, depth), i);
					return newArray;
			}
			Type type = value.GetType();
			if (type.IsValueType) return value;
			if (IsList(type))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) list.Add(CloneValue(item, map, depth));
				return list;
			}
			if (IsPlainSerializable(type) && depth < PlainDepth)
			{
				if (map.TryGetValue(value, out object done)) return done;
				object copy = New(type);
				map[value] = copy;
				CopyFields(value, copy, map, depth + 1);
				return copy;
			}
			return value;
		}

		// ---------------------------------------------------------------- fill of unset serialized fields

		internal static void FillGameObject(GameObject go, int depth)
		{
			foreach (Component c in go.m_components.ToArray())
				if (!(c is Transform)) Fill(c, go.m_transform, depth, null);
		}

		// owner: where placeholder children go (null: they become objects outside the scenes, like assets).
		internal static void Fill(object target, Transform owner, int depth, ICollection<string> skip)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (!IsSerialized(f)) continue;
				object value = f.GetValue(target);
				// What the asset set stays; only the inside of its objects, arrays and lists is filled.
				if (value == null && skip != null && skip.Contains(f.Name)) continue;
				object filled = FillValue(value, f.FieldType, f.Name, owner, depth);
				if (!ReferenceEquals(filled, value)) f.SetValue(target, filled);
			}
		}

		static object FillValue(object value, Type type, string name, Transform owner, int depth)
		{
			if (typeof(Object).IsAssignableFrom(type)) return value ?? Placeholder(type, name, owner, depth);
			if (type == typeof(string)) return value ?? "";
			if (type.IsArray || IsList(type))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList list = (IList)value ?? (type.IsArray ? Array.CreateInstance(element, 0) : (IList)Activator.CreateInstance(type));
				if (element == typeof(string) || IsPlainSerializable(element))
					for (int i = 0; i < list.Count; i++)
					{
						object item = list[i], filled = FillValue(item, element, name, owner, depth);
						if (!ReferenceEquals(item, filled)) list[i] = filled;
					}
				return list;
			}
			if (IsPlainSerializable(type) && depth < PlainDepth)
			{
				value ??= New(type);
				Fill(value, owner, depth + 1, null);
			}
			return value;
		}

		static Object Placeholder(Type type, string name, Transform owner, int depth)
		{
			if (depth >= PlaceholderDepth || type.IsAbstract || type == typeof(Object) || type == typeof(Component) ||
				type == typeof(Behaviour) || type == typeof(MonoBehaviour))
				return null;
			if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return BlankAsset(type, name, depth);
			GameObject go = new GameObject(name);
			if (owner != null) go.m_transform.SetParentRaw(owner);
			else go.m_limbo = true;
			Component c = type == typeof(GameObject) ? null : go.AddComponentRaw(type);
			FillGameObject(go, depth + 1);
			return type == typeof(GameObject) ? go : c;
		}

		// A blank engine asset (texture, material, data asset, ...) of the type, or null when it has no
		// parameterless constructor.
		internal static Object BlankAsset(Type type, string name, int depth)
		{
			Object asset;
			try { asset = (Object)Activator.CreateInstance(type, true); }
			catch (Exception) { return null; }
			asset.m_name = name;
			if (asset is ScriptableObject data)
			{
				Fill(data, null, depth + 1, null);
				EngineHost.AwakeAsset(data);
			}
			return asset;
		}
	}
}
