// Stand-in for UnityEngine.Resources (Unity engine): assets by path under EngineHost.ResourcesPath.
//
// <ResourcesPath>/<path>.json, read with System.Text.Json (comments and trailing commas allowed), is either
//   a prefab (GameObject):
//     { "name": "Level Menu",                    optional, default: the file name
//       "active": true, "layer": 5,              optional
//       "position": [x, y, z], "rotation": [x, y, z] (Euler degrees), "scale": [x, y, z]     local, optional
//       "components": [ { "type": "LevelMenu", "enabled": true, "fields": { "field": value, ... } }, ... ],
//       "children": [ { ...a GameObject as this one... }, ... ] }
//   or a data asset (a ScriptableObject, or another engine object type):
//     { "type": "LevelsData", "name": "...", "fields": { ... } }
// "type": the class name (short, or with namespace), looked up over all loaded assemblies (game classes are in
// "Game"). A component that [RequireComponent] already added is the one a later entry of that type describes.
// "fields": by field name, private ones too (or a settable property of that name when there is no such field):
//   number, string, bool; an enum by name ("A, B" for flags) or number; null (stays null, not filled);
//   [ ... ] for an array or List<T>;
//   [1, 2, 3] for a struct built from that many numbers: Vector2, Vector3, Color (3 or 4), Rect, Color32 ...;
//   { "field": value, ... } for a [Serializable] class or a struct;
//   { "ref": "Child/Grandchild" }: an object of this prefab by path from its root ("" or "." = the root) -- the
//     GameObject, or its component of the field's (or element's) type;
//   { "asset": "Other/Path" }: another asset, as Resources.Load(path, field type).
// The serialized fields a file leaves out are filled as Unity leaves them (see SerializedState): "", empty
// arrays/lists, new [Serializable] objects, blank placeholder children for GameObject/component references.
//
// <path>.xml, .txt or .bytes is a TextAsset.
// A path with no file is missing art: a blank placeholder of the asked type comes back (GameObject: an empty
// object named after the path; a component type: an object carrying it; ScriptableObject, Texture2D, ...: a new
// instance). Assets and placeholders are cached (each Load returns the same object) and lie outside the scenes:
// they get no messages; Instantiate copies them into the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class Resources
	{
		// path -> asset built from its file (null: no file); "path|type" -> placeholder.
		internal static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		public static Object Load(string path) => Load(path, typeof(Object));

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type systemTypeInstance)
		{
			path = path.Replace('\\', '/').Trim('/');
			Object asset = LoadFile(path);
			if (asset != null)
			{
				if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
				return asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance) ? go.GetComponent(systemTypeInstance) : null;
			}
			string key = path + "|" + systemTypeInstance.FullName;
			if (!s_cache.TryGetValue(key, out Object blank)) s_cache[key] = blank = Blank(path, systemTypeInstance);
			return blank;
		}

		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));

		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var request = new ResourceRequest { m_asset = Load(path, type) };
			request.CompleteNextFrame();
			return request;
		}

		// Assets stay cached (prefabs are shared); the operation completes on the next frame.
		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			op.CompleteNextFrame();
			return op;
		}

		static Object LoadFile(string path)
		{
			if (s_cache.TryGetValue(path, out Object asset)) return asset;
			s_cache[path] = null;
			string file = Path.Combine(EngineHost.ResourcesPath, path + ".json");
			if (!File.Exists(file))
			{
				foreach (string ext in new[] { ".xml", ".txt", ".bytes" })
					if (File.Exists(file = Path.Combine(EngineHost.ResourcesPath, path + ext)))
						return s_cache[path] = new TextAsset { name = Path.GetFileName(path), m_bytes = File.ReadAllBytes(file) };
				return null;
			}
			try
			{
				var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
					return new AssetBuilder(path).Build(doc.RootElement);
			}
			catch (Exception e)
			{
				Debug.LogError("Resources: " + file + ": " + e.Message);
				s_cache[path] = null;
				return null;
			}
		}

		static Object Blank(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(Object) || type == typeof(GameObject)) return new GameObject(name) { m_limbo = true };
			if (!typeof(Component).IsAssignableFrom(type)) return SerializedState.BlankAsset(type, name, 0);
			if (type.IsAbstract) return null;
			var go = new GameObject(name) { m_limbo = true };
			Component c = go.AddComponentRaw(type);
			SerializedState.FillGameObject(go, 0);
			return c;
		}

		// An engine type (component or asset) by class name, over all loaded assemblies.
		internal static Type FindType(string name)
		{
			if (s_types.TryGetValue(name, out Type type)) return type;
			type = SearchType(name);
			if (type == null)
			{
				try { Assembly.Load("Game"); }
				catch (Exception) { }
				type = SearchType(name);
			}
			if (type == null) throw new FormatException("unknown type '" + name + "'");
			return s_types[name] = type;
		}

		static Type SearchType(string name)
		{
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly a in assemblies)
			{
				Type t = a.GetType(name);
				if (t != null && typeof(Object).IsAssignableFrom(t)) return t;
			}
			foreach (Assembly a in assemblies)
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && t.Name == name && typeof(Object).IsAssignableFrom(t)) return t;
			}
			return null;
		}

		sealed class AssetBuilder
		{
			readonly string m_path;
			GameObject m_root;
			readonly List<(object target, JsonElement fields)> m_fields = new List<(object, JsonElement)>();
			readonly Dictionary<object, HashSet<string>> m_set = new Dictionary<object, HashSet<string>>();

			public AssetBuilder(string path) { m_path = path; }

			public Object Build(JsonElement e)
			{
				string defaultName = m_path.Substring(m_path.LastIndexOf('/') + 1);
				if (e.TryGetProperty("type", out JsonElement typeName) && !e.TryGetProperty("components", out _))
				{
					var asset = (Object)SerializedState.New(FindType(typeName.GetString()));
					asset.m_name = e.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName;
					s_cache[m_path] = asset;
					var set = new HashSet<string>();
					if (e.TryGetProperty("fields", out JsonElement fields)) SetFields(asset, fields, set);
					SerializedState.Fill(asset, null, 0, set);
					if (asset is ScriptableObject data) EngineHost.AwakeAsset(data);
					return asset;
				}
				m_root = BuildObject(e, null, defaultName);
				s_cache[m_path] = m_root;
				foreach ((object target, JsonElement fields) in m_fields) SetFields(target, fields, m_set[target]);
				foreach (Component c in m_root.GetComponentsInChildren<Component>(true))
					if (!(c is Transform))
						SerializedState.Fill(c, c.m_gameObject.m_transform, 0, m_set.TryGetValue(c, out HashSet<string> set) ? set : null);
				return m_root;
			}

			GameObject BuildObject(JsonElement e, Transform parent, string defaultName)
			{
				var go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName);
				if (parent != null) go.m_transform.SetParentRaw(parent);
				else go.m_limbo = true;
				if (e.TryGetProperty("active", out JsonElement active)) go.m_activeSelf = active.GetBoolean();
				if (e.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
				Transform t = go.m_transform;
				if (e.TryGetProperty("position", out JsonElement p)) t.m_localPosition = (Vector3)Convert(p, typeof(Vector3));
				if (e.TryGetProperty("rotation", out JsonElement r)) t.m_localRotation = Quaternion.Euler((Vector3)Convert(r, typeof(Vector3)));
				if (e.TryGetProperty("scale", out JsonElement s)) t.m_localScale = (Vector3)Convert(s, typeof(Vector3));
				if (e.TryGetProperty("components", out JsonElement components))
					foreach (JsonElement ce in components.EnumerateArray())
					{
						Type type = FindType(ce.GetProperty("type").GetString());
						Component c = type == typeof(Transform) ? t
							: go.m_components.Find(x => x.GetType() == type && !m_set.ContainsKey(x)) ?? go.AddComponentRaw(type);
						if (c is Behaviour b && ce.TryGetProperty("enabled", out JsonElement enabled)) b.m_enabled = enabled.GetBoolean();
						if (!m_set.ContainsKey(c)) m_set[c] = new HashSet<string>();
						if (ce.TryGetProperty("fields", out JsonElement fields)) m_fields.Add((c, fields));
					}
				if (e.TryGetProperty("children", out JsonElement children))
					foreach (JsonElement child in children.EnumerateArray()) BuildObject(child, t, "GameObject");
				return go;
			}

			void SetFields(object target, JsonElement fields, HashSet<string> set)
			{
				foreach (JsonProperty prop in fields.EnumerateObject())
				{
					set?.Add(prop.Name);
					SetMember(target, prop.Name, prop.Value);
				}
			}

			void SetMember(object target, string name, JsonElement value)
			{
				const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				for (Type t = target.GetType(); t != null; t = t.BaseType)
				{
					FieldInfo f = t.GetField(name, flags);
					if (f != null)
					{
						f.SetValue(target, Convert(value, f.FieldType));
						return;
					}
				}
				for (Type t = target.GetType(); t != null; t = t.BaseType)
				{
					PropertyInfo p = t.GetProperty(name, flags);
					if (p != null && p.CanWrite)
					{
						p.SetValue(target, Convert(value, p.PropertyType));
						return;
					}
				}
				Debug.LogWarning("Resources " + m_path + ": " + target.GetType().Name + " has no field '" + name + "'.");
			}

			object Convert(JsonElement v, Type type)
			{
				if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
				type = Nullable.GetUnderlyingType(type) ?? type;
				if (typeof(Object).IsAssignableFrom(type)) return Reference(v, type);
				if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
				if (type.IsEnum)
					return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString(), true) : Enum.ToObject(type, v.GetInt64());
				if (type == typeof(bool)) return v.GetBoolean();
				if (type.IsPrimitive || type == typeof(decimal))
					return v.TryGetInt64(out long whole)
						? System.Convert.ChangeType(whole, type, CultureInfo.InvariantCulture)
						: System.Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
				if (type == typeof(object))
					return v.ValueKind == JsonValueKind.String ? v.GetString()
						: v.ValueKind == JsonValueKind.Number ? v.GetDouble()
						: (object)v.GetBoolean();
				if (type.IsArray || SerializedState.IsList(type))
				{
					Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
					IList list = type.IsArray ? Array.CreateInstance(element, v.GetArrayLength()) : (IList)Activator.CreateInstance(type);
					int i = 0;
					foreach (JsonElement item in v.EnumerateArray())
					{
						object value = Convert(item, element);
						if (type.IsArray) list[i++] = value;
						else list.Add(value);
					}
					return list;
				}
				if (v.ValueKind == JsonValueKind.Array)
				{
					int count = v.GetArrayLength();
					foreach (ConstructorInfo ctor in type.GetConstructors())
					{
						ParameterInfo[] ps = ctor.GetParameters();
						if (ps.Length != count || !Array.TrueForAll(ps, x => x.ParameterType.IsPrimitive)) continue;
						var args = new object[count];
						for (int i = 0; i < count; i++) args[i] = Convert(v[i], ps[i].ParameterType);
						return ctor.Invoke(args);
					}
				}
				if (v.ValueKind == JsonValueKind.Object)
				{
					object obj = SerializedState.New(type);
					SetFields(obj, v, null);
					return obj;
				}
				throw new FormatException("cannot read " + v.GetRawText() + " as " + type.Name);
			}

			Object Reference(JsonElement v, Type type)
			{
				if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("asset", out JsonElement asset))
					return Load(asset.GetString(), type);
				if (v.ValueKind != JsonValueKind.Object || !v.TryGetProperty("ref", out JsonElement path) || m_root == null)
					throw new FormatException("a reference must be {\"ref\": \"path in the prefab\"} or {\"asset\": \"path\"}: " + v.GetRawText());
				Transform t = m_root.m_transform;
				foreach (string part in path.GetString().Split('/', StringSplitOptions.RemoveEmptyEntries))
					if (part != ".") t = t?.m_children.Find(c => c.m_gameObject.m_name == part);
				Object found = t == null ? null : type == typeof(GameObject) || type == typeof(Object) ? t.m_gameObject : t.m_gameObject.GetComponent(type);
				if (found == null) Debug.LogWarning("Resources " + m_path + ": no " + type.Name + " at \"" + path.GetString() + "\".");
				return found;
			}
		}
	}
}
