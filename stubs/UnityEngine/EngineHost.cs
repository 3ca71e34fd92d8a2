// Not part of Unity's API: the host side of the engine stand-in, which the player and the tests drive.
// It runs frames on simulated time and keeps the engine's state: live objects, message dispatch by name,
// coroutines, invokes, end-of-frame destroys. (EngineHost.Platform.cs adds the device/network part.)
//
// Frame(): Time advances by FrameStep * Time.timeScale; then, in order: work queued for this frame (scene loads,
// async operations), Start for new components, FixedUpdate steps (each followed by WaitForFixedUpdate
// coroutines), trigger messages (EngineHost.Triggers.cs), Update, coroutines due (null, WaitForSeconds,
// AsyncOperation, CustomYieldInstruction) and Invokes due, LateUpdate, WaitForEndOfFrame coroutines, end-of-frame
// destroys.
// Exceptions thrown by game code inside messages, coroutines and invokes are logged (Debug.LogException) and
// kept in Exceptions, and the frame goes on, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		public static float FrameStep { get; set; } = 1f / 30f;

		// Called at the end of Reset() so other stand-ins can reset their state too.
		public static readonly List<Action> ResetHooks = new List<Action>();

		// Exceptions caught by the engine (and passed to Debug.LogException) since the last Reset().
		public static readonly List<Exception> Exceptions = new List<Exception>();

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Component> s_pendingStart = new List<Component>();
		static readonly List<Object> s_pendingDestroy = new List<Object>();
		static readonly List<Action> s_nextFrame = new List<Action>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static bool s_inFrame;
		static string s_resourcesPath;

		// ---------------------------------------------------------------- host API

		public static void Frame()
		{
			if (s_inFrame) throw new InvalidOperationException("EngineHost.Frame() called from inside a frame.");
			s_inFrame = true;
			try
			{
				Time.s_frameCount++;
				Time.s_deltaTime = FrameStep * Time.timeScale;
				Time.s_time += Time.s_deltaTime;

				Action[] queued = s_nextFrame.ToArray();
				s_nextFrame.Clear();
				foreach (Action work in queued) Guard(work);

				RunStarts();
				while (Time.fixedDeltaTime > 0f && Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-6)
				{
					Time.s_fixedTime += Time.fixedDeltaTime;
					Time.s_inFixedStep = true;
					try
					{
						Broadcast(Message.FixedUpdate);
						RunCoroutines(Phase.Fixed);
					}
					finally { Time.s_inFixedStep = false; }
				}
				SendTriggerMessages();
				Broadcast(Message.Update);
				RunCoroutines(Phase.Update);
				RunInvokes();
				Broadcast(Message.LateUpdate);
				RunCoroutines(Phase.EndOfFrame);
				for (int round = 0; round < 10 && s_pendingDestroy.Count > 0; round++)
				{
					Object[] doomed = s_pendingDestroy.ToArray();
					s_pendingDestroy.Clear();
					foreach (Object o in doomed) DestroyNow(o);
				}
				s_objects.RemoveAll(o => o.m_destroyed);
			}
			finally { s_inFrame = false; }
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		// Destroys every object (OnDisable/OnDestroy run), clears scenes (build list and sceneLoaded handlers
		// too), Resources cache, coroutines, invokes, Time; then runs ResetHooks.
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
				if (!go.m_destroyed && go.m_transform.m_parent == null) DestroyNow(go);
			foreach (GameObject go in s_objects) go.m_destroyed = true;
			s_objects.Clear();
			s_pendingStart.Clear();
			s_pendingDestroy.Clear();
			s_nextFrame.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_overlaps.Clear();
			s_findCache.Clear();
			Resources.s_cache.Clear();
			SceneManager.Reset();
			Time.Reset();
			FrameStep = 1f / 30f;
			lock (Exceptions) Exceptions.Clear();
			foreach (Action hook in ResetHooks.ToArray()) hook();
		}

		// The build list of scenes: build index = position.
		public static void SetScenes(params string[] names)
		{
			SceneManager.s_buildScenes.Clear();
			SceneManager.s_buildScenes.AddRange(names);
		}

		// The Resources folder: set here, or GAME_RESOURCES, or the nearest folder named "Resources" upward from
		// the current directory, then from the app's base directory.
		public static string ResourcesPath
		{
			get
			{
				if (s_resourcesPath != null) return s_resourcesPath;
				string env = Environment.GetEnvironmentVariable("GAME_RESOURCES");
				if (!string.IsNullOrEmpty(env)) return Path.GetFullPath(env);
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					{
						if (d.Name == "Resources") return d.FullName;
						string candidate = Path.Combine(d.FullName, "Resources");
						if (Directory.Exists(candidate)) return candidate;
					}
				return Path.Combine(Directory.GetCurrentDirectory(), "Resources");
			}
			set
			{
				s_resourcesPath = value;
				Resources.s_cache.Clear();
			}
		}

		// Live root objects of the loaded scenes (DontDestroyOnLoad ones included, inactive too; no prefabs).
		public static List<GameObject> RootObjects() =>
			s_objects.FindAll(go => !go.m_destroyed && !go.m_limbo && go.m_transform.m_parent == null);

		// A live scene object (inactive too) by name, or by path "Root/Child/Grandchild".
		public static GameObject FindObjectByName(string nameOrPath)
		{
			string[] parts = nameOrPath.Split('/');
			foreach (GameObject go in s_objects)
			{
				if (go.m_destroyed || go.RootObject.m_limbo) continue;
				if (parts.Length == 1 ? go.m_name == nameOrPath : go.m_transform.m_parent == null && go.m_name == parts[0])
				{
					Transform t = go.m_transform;
					for (int i = 1; i < parts.Length && t != null; i++)
						t = t.m_children.Find(c => c.m_gameObject.m_name == parts[i]);
					if (t != null) return t.m_gameObject;
				}
			}
			return null;
		}

		// A GameObject built as a scene object is: the components are added, their serialized fields that are
		// unset are filled (placeholders, see SerializedState), then Awake/OnEnable run. It belongs to the scene
		// being loaded (inside sceneLoaded) or else to the active scene.
		public static GameObject CreateSceneObject(string name, params Type[] components) =>
			CreateSceneObject(null, name, components);

		public static GameObject CreateSceneObject(Transform parent, string name, params Type[] components)
		{
			var go = new GameObject(name);
			go.m_limbo = true;
			foreach (Type type in components) go.AddComponentRaw(type);
			SerializedState.FillGameObject(go, 0);
			go.m_limbo = false;
			if (parent != null) go.m_transform.SetParentRaw(parent);
			Changed();
			Refresh(go, true);
			return go;
		}

		// Sends a message (e.g. OnApplicationFocus, OnApplicationPause, OnApplicationQuit) to every active and
		// enabled component that has it.
		public static void SendToAll(string methodName, object value = null)
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_components.ToArray())
					if (c.m_enabledNotified && !c.m_destroyed)
					{
						MessageMethod m = Lookup(c.GetType(), methodName, true, value?.GetType());
						if (m != null) Call(c, m, value);
					}
			}
		}

		// ---------------------------------------------------------------- objects and lifecycle

		internal static void Register(GameObject go)
		{
			s_objects.Add(go);
			Changed();
		}

		// Work to run at the start of the next frame.
		internal static void NextFrame(Action work) => s_nextFrame.Add(work);

		// Brings the components in line with the active state: Awake once when first active, OnEnable/OnDisable
		// when (active and enabled) changes; coroutines stop when the object goes inactive.
		internal static void Refresh(GameObject go, bool withChildren)
		{
			if (go == null || go.m_destroyed) return;
			foreach (Component c in go.m_components.ToArray()) RefreshComponent(c);
			if (withChildren)
				foreach (Transform child in go.m_transform.m_children.ToArray()) Refresh(child.m_gameObject, true);
		}

		internal static void RefreshComponent(Component c)
		{
			if (c.m_destroyed) return;
			GameObject go = c.m_gameObject;
			bool active = go.activeInHierarchy;
			if (active && !c.m_awoken)
			{
				c.m_awoken = true;
				Send(c, Message.Awake);
				if (c.m_destroyed) return;
				active = go.activeInHierarchy;
			}
			bool on = active && c.IsEnabled;
			if (on && !c.m_enabledNotified)
			{
				c.m_enabledNotified = true;
				if (!c.m_started) s_pendingStart.Add(c);
				Send(c, Message.OnEnable);
			}
			else if (!on && c.m_enabledNotified)
			{
				c.m_enabledNotified = false;
				Send(c, Message.OnDisable);
			}
			if (!active && c is MonoBehaviour mb && mb.m_runningCoroutines > 0) StopCoroutines(mb, null);
		}

		static void RunStarts()
		{
			for (int round = 0; round < 100 && s_pendingStart.Count > 0; round++)
			{
				Component[] batch = s_pendingStart.ToArray();
				s_pendingStart.Clear();
				foreach (Component c in batch)
					if (!c.m_destroyed && !c.m_started && c.m_enabledNotified)
					{
						c.m_started = true;
						Send(c, Message.Start);
					}
			}
		}

		static void Broadcast(Message message)
		{
			int count = s_objects.Count;
			for (int i = 0; i < count; i++)
			{
				GameObject go = s_objects[i];
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_components.ToArray())
					if (c.m_started && c.m_enabledNotified && !c.m_destroyed) Send(c, message);
			}
		}

		internal static void DestroyLater(Object obj)
		{
			if (!Object.IsNull(obj) && !s_pendingDestroy.Contains(obj)) s_pendingDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			switch (obj)
			{
				case Transform t:
					Debug.LogError("Destroying the transform component of '" + t.name + "' is not allowed.");
					break;
				case GameObject go:
					DisableTree(go);
					DestroyTree(go);
					go.m_transform.m_parent?.m_children.Remove(go.m_transform);
					Changed();
					break;
				case Component c:
					DestroyComponent(c);
					c.m_gameObject?.m_components.Remove(c);
					Changed();
					break;
				default:
					obj.m_destroyed = true;
					break;
			}
		}

		// As Unity does, a hierarchy that goes is first disabled as a whole (OnDisable everywhere), then destroyed.
		internal static void DisableTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
				if (c.m_enabledNotified && !c.m_destroyed)
				{
					c.m_enabledNotified = false;
					Send(c, Message.OnDisable);
				}
			foreach (Transform child in go.m_transform.m_children.ToArray()) DisableTree(child.m_gameObject);
		}

		static void DestroyTree(GameObject go)
		{
			if (go.m_destroyed) return;
			go.m_destroyed = true;
			foreach (Component c in go.m_components.ToArray()) DestroyComponent(c);
			foreach (Transform child in go.m_transform.m_children.ToArray()) DestroyTree(child.m_gameObject);
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_destroyed) return;
			if (c.m_enabledNotified)
			{
				c.m_enabledNotified = false;
				Send(c, Message.OnDisable);
			}
			if (c.m_awoken) Send(c, Message.OnDestroy);
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb, null);
				CancelInvokes(mb, null);
			}
			c.m_destroyed = true;
		}

		// ---------------------------------------------------------------- FindObjectOfType

		static int s_version;
		static readonly Dictionary<Type, (int version, Object found)> s_findCache = new Dictionary<Type, (int, Object)>();

		// Called on every change that can alter what FindObjectOfType returns.
		internal static void Changed() => s_version++;

		internal static Object FindFirst(Type type)
		{
			if (s_findCache.TryGetValue(type, out var hit) && hit.version == s_version) return hit.found;
			List<Object> all = FindAll(type, true);
			Object found = all.Count > 0 ? all[0] : null;
			s_findCache[type] = (s_version, found);
			return found;
		}

		internal static List<Object> FindAll(Type type, bool firstOnly = false)
		{
			var list = new List<Object>();
			foreach (GameObject go in s_objects)
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				else
					foreach (Component c in go.m_components)
						if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
				if (firstOnly && list.Count > 0) break;
			}
			return list;
		}

		// ---------------------------------------------------------------- messages by name

		enum Message { Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy }

		internal sealed class MessageMethod
		{
			public MethodInfo Method;
			public bool TakesArgument;
		}

		static readonly string[] s_messageNames = Enum.GetNames(typeof(Message));
		static readonly Dictionary<Type, MessageMethod[]> s_lifecycle = new Dictionary<Type, MessageMethod[]>();
		static readonly Dictionary<(Type, string, bool, Type), MessageMethod> s_methods =
			new Dictionary<(Type, string, bool, Type), MessageMethod>();

		// Awake and OnEnable of a data asset, as Unity sends them when it is loaded or created.
		internal static void AwakeAsset(ScriptableObject asset)
		{
			Send(asset, Message.Awake);
			Send(asset, Message.OnEnable);
		}

		static void Send(Object c, Message message)
		{
			Type type = c.GetType();
			if (!s_lifecycle.TryGetValue(type, out MessageMethod[] table))
			{
				table = Array.ConvertAll(s_messageNames, n => Lookup(type, n, false, null));
				s_lifecycle[type] = table;
			}
			MessageMethod m = table[(int)message];
			if (m != null) Call(c, m, null);
		}

		// The method named so, private ones too, looked up from the most derived class down; with a value, a
		// one-parameter method that accepts it comes first (then a parameterless one), without one the reverse.
		internal static MessageMethod Lookup(Type type, string name, bool hasValue, Type valueType)
		{
			var key = (type, name, hasValue, valueType);
			if (s_methods.TryGetValue(key, out MessageMethod found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				MethodInfo none = null, one = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) none ??= m;
					else if (ps.Length == 1 && hasValue && Accepts(ps[0].ParameterType, valueType)) one ??= m;
				}
				MethodInfo pick = valueType != null ? one ?? none : none ?? one;
				if (pick != null) found = new MessageMethod { Method = pick, TakesArgument = pick == one };
			}
			s_methods[key] = found;
			return found;
		}

		static bool Accepts(Type parameter, Type valueType) =>
			valueType == null ? !parameter.IsValueType || Nullable.GetUnderlyingType(parameter) != null : parameter.IsAssignableFrom(valueType);

		static void Call(Object c, MessageMethod m, object value)
		{
			try
			{
				object result = m.Method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.TakesArgument ? new[] { value } : null, null);
				if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
			}
			catch (Exception e) { Debug.LogException(e); }
		}

		// SendMessage / BroadcastMessage: true when some component had the method.
		internal static bool SendToObject(GameObject go, string methodName, object value, bool withChildren)
		{
			bool received = false;
			foreach (Component c in go.m_components.ToArray())
			{
				if (c.m_destroyed) continue;
				MessageMethod m = Lookup(c.GetType(), methodName, true, value?.GetType());
				if (m == null) continue;
				received = true;
				Call(c, m, value);
			}
			if (withChildren)
				foreach (Transform child in go.m_transform.m_children.ToArray())
					if (child.m_gameObject.activeInHierarchy)
						received |= SendToObject(child.m_gameObject, methodName, value, true);
			return received;
		}

		static void Guard(Action work)
		{
			try { work(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// ---------------------------------------------------------------- coroutines

		enum Phase { Fixed, Update, EndOfFrame }

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null.");
				return null;
			}
			if (owner.m_destroyed || owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine);
			s_coroutines.Add(c);
			owner.m_runningCoroutines++;
			Step(c);
			return c;
		}

		// Runs the routine up to its next yield that has to wait.
		static void Step(Coroutine c)
		{
			while (!c.m_stopped)
			{
				bool more;
				try { more = c.m_routine.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
				}
				if (c.m_stopped) return;
				if (!more)
				{
					End(c);
					c.m_finished = true;
					foreach (Coroutine waiter in c.m_waiters.ToArray())
						if (!waiter.m_stopped && waiter.m_wait == c) Step(waiter);
					return;
				}
				object yielded = c.m_routine.Current;
				c.m_wait = yielded;
				c.m_waitFrame = Time.s_frameCount;
				switch (yielded)
				{
					case Coroutine child:
						if (child.m_finished) continue;
						child.m_waiters.Add(c);
						return;
					case CustomYieldInstruction custom:
						if (!KeepWaiting(custom)) continue;
						return;
					case IEnumerator nested:
						Coroutine inner = StartCoroutine(c.m_owner, nested);
						if (inner == null || inner.m_finished) continue;
						c.m_wait = inner;
						inner.m_waiters.Add(c);
						return;
					case WaitForSeconds wait:
						c.m_resumeTime = Time.s_time + wait.m_seconds;
						return;
					default:
						return;
				}
			}
		}

		static bool KeepWaiting(CustomYieldInstruction custom)
		{
			try { return custom.keepWaiting; }
			catch (Exception e)
			{
				Debug.LogException(e);
				return false;
			}
		}

		static void End(Coroutine c)
		{
			if (s_coroutines.Remove(c)) c.m_owner.m_runningCoroutines--;
		}

		static void RunCoroutines(Phase phase)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
				if (!c.m_stopped && !c.m_finished && Ready(c, phase)) Step(c);
		}

		static bool Ready(Coroutine c, Phase phase)
		{
			object wait = c.m_wait;
			switch (phase)
			{
				case Phase.Fixed: return wait is WaitForFixedUpdate;
				case Phase.EndOfFrame: return wait is WaitForEndOfFrame;
			}
			if (wait is WaitForFixedUpdate || wait is WaitForEndOfFrame || wait is Coroutine) return false;
			if (c.m_waitFrame >= Time.s_frameCount) return false;
			switch (wait)
			{
				case WaitForSeconds _: return Time.s_time >= c.m_resumeTime - 1e-6;
				case CustomYieldInstruction custom: return !KeepWaiting(custom);
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		internal static void StopCoroutine(Coroutine c)
		{
			if (c == null || c.m_finished) return;
			c.m_stopped = true;
			End(c);
		}

		// Stops the owner's coroutines running this routine (all of them when routine is null).
		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
				if (c.m_owner == (object)owner && (routine == null || c.m_routine == routine)) StopCoroutine(c);
		}

		// ---------------------------------------------------------------- Invoke

		sealed class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public double Due;
			public float Rate;       // < 0: once
			public int Frame;
			public bool Cancelled;
		}

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate) =>
			s_invokes.Add(new InvokeEntry { Owner = owner, Method = methodName, Due = Time.s_time + time, Rate = repeatRate, Frame = Time.s_frameCount });

		internal static void CancelInvokes(MonoBehaviour owner, string methodName)
		{
			foreach (InvokeEntry e in s_invokes)
				if (e.Owner == (object)owner && (methodName == null || e.Method == methodName)) e.Cancelled = true;
			s_invokes.RemoveAll(e => e.Cancelled);
		}

		internal static bool IsInvoking(MonoBehaviour owner, string methodName) =>
			s_invokes.Exists(e => !e.Cancelled && e.Owner == (object)owner && e.Method == methodName);

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_invokes.ToArray())
			{
				if (e.Cancelled || e.Frame >= Time.s_frameCount || Time.s_time < e.Due - 1e-6) continue;
				if (e.Rate > 0f) e.Due += e.Rate;
				else e.Cancelled = true;
				if (e.Owner.m_destroyed) { e.Cancelled = true; continue; }
				MessageMethod m = Lookup(e.Owner.GetType(), e.Method, false, null);
				if (m == null) Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
				else Call(e.Owner, m, null);
			}
			s_invokes.RemoveAll(e => e.Cancelled);
		}
	}
}
