// The stand-in's frame driver: not a Unity API, for host/ and tests/ only. It plays the part of Unity's player loop:
// the scene's root objects, Awake/OnEnable/Start/Update/LateUpdate, coroutines, Invoke, deferred Destroy, Instantiate,
// and the simulated clock that Time reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Player
	{
		static readonly List<GameObject> s_roots = new List<GameObject>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<float, Object>> s_destroyQueue = new List<KeyValuePair<float, Object>>();
		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly List<(string name, bool additive, AsyncOperation op)> s_sceneLoads = new List<(string, bool, AsyncOperation)>();

		class InvokeEntry { public MonoBehaviour owner; public string method; public float due; public float repeat; }

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static int frameCount { get; private set; }
		/// <summary>True once the game called Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }
		/// <summary>Builds a scene's root objects when the scripts load that scene (set by host/ and tests/).</summary>
		public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

		/// <summary>Forgets every object and timer: a fresh device with its data folder at dataPath.</summary>
		public static void Reset(string dataPath) {
			foreach (GameObject go in s_roots.ToArray()) DestroyNow(go);
			s_roots.Clear(); s_framed.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_destroyQueue.Clear(); s_sceneLoads.Clear();
			time = 0f; deltaTime = 0f; frameCount = 0; QuitRequested = false;
			Input.Reset();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Application.SetDataPath(dataPath);
			DeviceClock.Start(Application.persistentDataPath);
		}

		/// <summary>Runs one frame of dt seconds.</summary>
		public static void Step(float dt = 1f / 30f) {
			frameCount++;
			deltaTime = dt;
			time += dt;
			DeviceClock.Advance(dt);
			// the scripts of this frame: one created during it starts and updates from the next frame on
			s_framed.RemoveAll(b => b.m_destroyed);
			MonoBehaviour[] live = s_framed.ToArray();
			foreach (MonoBehaviour b in live) {
				if (!b.m_started && Running(b)) {
					b.m_started = true;
					CallMessage(b, "Start", null);
				}
			}
			foreach (MonoBehaviour b in live) if (b.m_started && Running(b)) CallMessage(b, "Update", null);
			RunInvokes();
			ResumeCoroutines(false);
			foreach (MonoBehaviour b in live) if (b.m_started && Running(b)) CallMessage(b, "LateUpdate", null);
			ResumeCoroutines(true);
			foreach (var kv in s_destroyQueue.ToArray()) {
				if (kv.Key <= time) { s_destroyQueue.Remove(kv); DestroyNow(kv.Value); }
			}
			foreach (var load in s_sceneLoads.ToArray()) {
				s_sceneLoads.Remove(load);
				if (!load.additive) UnloadScene();
				if (SceneBuilders.TryGetValue(load.name, out Action build)) build();
				else Debug.LogError("Scene '" + load.name + "' couldn't be loaded: no builder");
				load.op.isDone = true;
			}
		}

		internal static AsyncOperation LoadScene(string name, bool additive) {
			AsyncOperation op = new AsyncOperation { isDone = false };
			s_sceneLoads.Add((name, additive, op));
			return op;
		}

		/// <summary>Runs frames until seconds of game time have passed.</summary>
		public static void Run(float seconds, float dt = 1f / 30f) {
			float end = time + seconds;
			while (time < end - 1e-4f && !QuitRequested) Step(Math.Min(dt, end - time));
		}

		/// <summary>Sends a message (OnApplicationPause, OnApplicationQuit...) to every live script.</summary>
		public static void Broadcast(string message, object arg = null) {
			foreach (MonoBehaviour b in Live()) if (b.isActiveAndEnabled) CallMessage(b, message, arg);
		}

		internal static void AddRoot(GameObject go) { if (!s_roots.Contains(go)) s_roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { s_roots.Remove(go); }
		internal static IEnumerable<GameObject> Roots() { return s_roots.Where(g => !g.m_destroyed).ToArray(); }
		internal static IEnumerable<GameObject> SceneObjects() { return Roots().SelectMany(Tree); }
		internal static IEnumerable<GameObject> Tree(GameObject root) {     // depth first, parents before children
			var stack = new Stack<GameObject>();
			stack.Push(root);
			while (stack.Count > 0) {
				GameObject go = stack.Pop();
				yield return go;
				List<Transform> children = go.transform.m_children;
				for (int i = children.Count - 1; i >= 0; i--) stack.Push(children[i].gameObject);
			}
		}
		/// <summary>A script made in the scene: the frames keep it if its type has a Start, Update or LateUpdate to run.</summary>
		internal static void Added(Component c) {
			if (!(c is MonoBehaviour b)) return;
			Type type = b.GetType();
			if (!s_framedTypes.TryGetValue(type, out bool framed))
				s_framedTypes[type] = framed = FindMethod(type, "Start") != null || FindMethod(type, "Update") != null || FindMethod(type, "LateUpdate") != null;
			if (framed) s_framed.Add(b);
		}
		static readonly Dictionary<Type, bool> s_framedTypes = new Dictionary<Type, bool>();
		static readonly List<MonoBehaviour> s_framed = new List<MonoBehaviour>();     // in the order they were made
		static bool Running(MonoBehaviour b) { return !b.m_destroyed && b.isActiveAndEnabled; }
		static MonoBehaviour[] Live() { return SceneObjects().SelectMany(g => g.m_components.OfType<MonoBehaviour>()).ToArray(); }

		// ---- messages ----
		internal static MethodInfo FindMethod(Type type, string name) {
			if (s_methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return s_methods[(type, name)] = m;
		}

		internal static bool CallMessage(object target, string name, object arg) {
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return false;
			object result;
			try {
				result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			} catch (TargetInvocationException e) {
				// as Unity does: the script's exception is logged and the frame goes on
				Debug.LogException(e.InnerException);
				return true;
			}
			if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
			return true;
		}

		internal static void Wake(Component c) {
			if (!(c is MonoBehaviour b) || b.m_destroyed) return;
			if (!b.m_awake) { b.m_awake = true; CallMessage(b, "Awake", null); }
			if (b.enabled && b.gameObject.activeInHierarchy && !b.m_destroyed) CallMessage(b, "OnEnable", null);
		}

		internal static void ActivationChanged(GameObject go, bool active) {
			foreach (GameObject g in Tree(go).ToArray()) {
				if (g.activeInHierarchy != active) continue;
				foreach (MonoBehaviour b in g.m_components.OfType<MonoBehaviour>().ToArray()) {
					if (active) Wake(b);
					else if (b.m_awake) {
						StopCoroutines(b, c => true);
						if (b.enabled) CallMessage(b, "OnDisable", null);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b, bool enabled) {
			if (b is MonoBehaviour mb && mb.m_awake) CallMessage(mb, enabled ? "OnEnable" : "OnDisable", null);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_owner = owner, m_root = routine };
			c.m_stack.Push(routine);
			s_coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which) {
			foreach (Coroutine c in s_coroutines.Where(c => c.m_owner == owner && which(c)).ToArray()) Finish(c);
		}

		static void Finish(Coroutine c) { c.m_done = true; s_coroutines.Remove(c); }

		static void Advance(Coroutine c) {
			while (!c.m_done) {
				IEnumerator top = c.m_stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Finish(c);
					Debug.LogException(e);
					return;
				}
				if (!more) {
					c.m_stack.Pop();
					if (c.m_stack.Count == 0) Finish(c);
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.m_stack.Push(nested); continue; }
				c.m_wait = y;
				c.m_frame = frameCount;
				if (y is WaitForSeconds w) c.m_until = time + w.m_seconds;
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame) {
			object y = c.m_wait;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (y is WaitForSeconds) return time >= c.m_until - 1e-5f;
			if (y is Coroutine other) return other.m_done;
			if (y is AsyncOperation ao) return ao.isDone;
			// WaitForFixedUpdate, like any other yield value not handled above, falls through to
			// here and resumes on the next frame after Update. Unity resumes WaitForFixedUpdate
			// after the physics step instead.
			return c.m_frame < frameCount;
		}

		static void ResumeCoroutines(bool endOfFrame) {
			foreach (Coroutine c in s_coroutines.ToArray()) {
				if (c.m_done || c.m_owner.m_destroyed) { Finish(c); continue; }
				if (Ready(c, endOfFrame)) Advance(c);
			}
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat) {
			s_invokes.Add(new InvokeEntry { owner = owner, method = method, due = time + delay, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method) {
			s_invokes.RemoveAll(e => e.owner == owner && (method == null || e.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour owner, string method) {
			return s_invokes.Any(e => e.owner == owner && (method == null || e.method == method));
		}
		static void RunInvokes() {
			foreach (InvokeEntry e in s_invokes.OrderBy(e => e.due).ToArray()) {
				if (!s_invokes.Contains(e) || e.due > time + 1e-5f) continue;
				if (e.owner.m_destroyed) { s_invokes.Remove(e); continue; }
				if (e.repeat > 0f) e.due += e.repeat; else s_invokes.Remove(e);
				CallMessage(e.owner, e.method, null);
			}
		}

		// ---- Destroy ----
		internal static void Destroy(Object obj, float delay) {
			if (obj != null) s_destroyQueue.Add(new KeyValuePair<float, Object>(time + delay, obj));
		}

		internal static void DestroyNow(Object obj) {
			if (obj == null) return;
			if (obj is GameObject go) {
				foreach (GameObject g in Tree(go).Reverse().ToArray()) {
					foreach (Component c in g.m_components.ToArray()) DestroyComponent(c);
					g.m_destroyed = true;
				}
				if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
				RemoveRoot(go);
			} else if (obj is Transform t) {
				DestroyNow(t.gameObject);
			} else if (obj is Component c) {
				DestroyComponent(c);
				c.gameObject.m_components.Remove(c);
			} else {
				obj.m_destroyed = true;
			}
		}

		static void DestroyComponent(Component c) {
			if (c is MonoBehaviour b && b.m_awake && !b.m_destroyed) {
				StopCoroutines(b, x => true);
				CancelInvoke(b, null);
				if (b.enabled && b.gameObject.activeInHierarchy) CallMessage(b, "OnDisable", null);
				CallMessage(b, "OnDestroy", null);
			}
			c.m_destroyed = true;
		}

		/// <summary>Destroys every root object but those kept with DontDestroyOnLoad (a scene change).</summary>
		internal static void UnloadScene() {
			foreach (GameObject go in Roots().Where(g => !g.m_keep)) DestroyNow(go);
		}

		// ---- Instantiate ----
		internal static Object Instantiate(Object original, Transform parent) {
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			// An object that is neither a GameObject nor a Component comes back as the same
			// instance, unlike Unity, where Instantiate also copies other objects such as a
			// ScriptableObject.
			if (srcRoot == null) return original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(srcRoot, map, true);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, from.GetType());
			if (parent != null) copy.transform.SetParent(parent, false);
			if (copy.activeInHierarchy) ActivationChanged(copy, true);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map, bool root) {
			GameObject go = new GameObject(root ? src.name + "(Clone)" : src.name, !root);
			go.layer = src.layer; go.tag = src.tag; go.isStatic = src.isStatic; go.m_activeSelf = src.m_activeSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.m_components) {
				if (c is Transform || c.m_destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_gameObject = go;
				if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
				go.m_components.Add(n);
				Added(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.m_children) {
				GameObject cg = CopyTree(child.gameObject, map, false);
				cg.m_isAsset = false;
				cg.transform.m_parent = go.transform;
				go.transform.m_children.Add(cg.transform);
			}
			return go;
		}

		static readonly Type[] s_engineBases = { typeof(Object), typeof(Component), typeof(MonoBehaviour) };

		static void CopyFields(object from, object to, Dictionary<object, object> map, Type type) {
			bool stub = type.Assembly == typeof(Player).Assembly;
			for (Type t = type; t != null && !s_engineBases.Contains(t); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.GetCustomAttribute<NonSerializedAttribute>() != null || f.IsLiteral || !Serializable(f.FieldType)) continue;
					if (!stub && t.Assembly != typeof(Player).Assembly && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static bool Serializable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType && !t.IsValueType) return false;
			return t.IsValueType || t.GetCustomAttribute<SerializableAttribute>() != null;
		}

		static object CopyValue(object v, Dictionary<object, object> map) {
			// A null field stays null in the copy. Unity's serializer instead gives a null field
			// of a serializable class type a new default instance when it copies.
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (map.TryGetValue(v, out object mapped)) return mapped;
			if (v is Object) return v;
			Type t = v.GetType();
			if (v is Array a) {
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (v is IList list && t.IsGenericType) {
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in list) nl.Add(CopyValue(e, map));
				return nl;
			}
			if (t.IsValueType && t.Assembly == typeof(int).Assembly) return v;
			object n = RuntimeHelpers.GetUninitializedObject(t);
			// Recording the copy in map lets two fields that share one plain object share one
			// copy. Unity serializes such objects inline, so each field gets its own copy there.
			if (!t.IsValueType) map[v] = n;
			CopyFields(v, n, map, t);
			return n;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_root;
		internal string m_method;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal int m_frame;
		internal float m_until;
		internal bool m_done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
		/// <summary>
		/// progress is only ever 0 or 1 here, and a queued scene load completes within a single
		/// Step. Unity reports partial progress while an async load runs over several frames.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}
}
