// Stand-in for the Unity player loop (not a Unity API): keeps the live objects, sends Unity's messages by name,
// runs coroutines, loads scenes at the end of a frame, and prints every visible effect as one tagged line.
// The host (host/) fills SceneBuilder and PrefabBuilder and calls Frame(); tests do the same through the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		private static readonly List<GameObject> s_objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<Object> s_destroyQueue = new List<Object>();
		private static readonly List<KeyValuePair<string, bool>> s_loadQueue = new List<KeyValuePair<string, bool>>();
		private static readonly Dictionary<string, Object> s_prefabs = new Dictionary<string, Object>();
		private static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		private static int s_suspend;

		/// <summary>Builds the objects of a scene; false when the scene is unknown.</summary>
		public static Func<string, bool> SceneBuilder;
		/// <summary>Builds a prefab for Resources.Load; null when there is none.</summary>
		public static Func<string, GameObject> PrefabBuilder;
		/// <summary>Called each frame once the input is read, before Start and Update (NGUI's touch handling); kept by Reset.</summary>
		public static event Action BeforeUpdate;
		/// <summary>Sets a game component's inspector values when a scene or prefab is built (after the wiring, before Awake).</summary>
		public static Action<Component> Inspector;
		/// <summary>Called once a frame after the scripts, for the plug-in stand-ins' timers.</summary>
		public static event Action Ticked;
		/// <summary>Each printed line goes here (the host writes it to the console).</summary>
		public static Action<string> Output = Console.WriteLine;
		public static readonly List<string> Lines = new List<string>();
		public static readonly List<Exception> Errors = new List<Exception>();
		public static string ResourcesPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
		public static bool QuitRequested;
		public static int FrameCount;
		internal static bool BuildingPrefab { get { return s_building > 0; } }
		private static int s_building;

		public static IEnumerable<GameObject> Objects { get { return s_objects.ToArray(); } }

		public static void Print(string tag, string text)
		{
			string line = "[" + tag + "] " + text;
			Lines.Add(line);
			if (Output != null) Output(line);
		}

		/// <summary>Forgets every object, scene and queued call: a fresh player process.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray()) DestroyNow(go);
			s_objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_destroyQueue.Clear(); s_loadQueue.Clear();
			s_prefabs.Clear(); Lines.Clear(); Errors.Clear();
			Ticked = null;
			QuitRequested = false;
			FrameCount = 0;
			Time.Reset();
			Input.Reset();
			Application.Reset();
			PlayerPrefs.Reset();
		}

		// ---- frame ----
		public static void Frame()
		{
			FrameCount++;
			Time.Advance();
			Input.BeginFrame();
			if (BeforeUpdate != null)
			{
				try { BeforeUpdate(); }
				catch (Exception e) { Report(e); }
			}
			foreach (MonoBehaviour b in s_behaviours.ToArray())
			{
				if (!Alive(b) || b.m_started || !b.isActiveAndEnabled) continue;
				b.m_started = true;
				object r = Call(b, "Start", null);
				if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, "Start");
			}
			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (Alive(b) && b.m_started && b.isActiveAndEnabled) Call(b, "Update", null);
			StepCoroutines();
			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (Alive(b) && b.m_started && b.isActiveAndEnabled) Call(b, "LateUpdate", null);
			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (Alive(b) && b.m_started && b.isActiveAndEnabled) { Call(b, "OnRenderObject", null); Call(b, "OnGUI", null); }
			if (Ticked != null)
			{
				try { Ticked(); }
				catch (Exception e) { Report(e); }
			}
			EndOfFrame();
		}

		private static void EndOfFrame()
		{
			while (s_destroyQueue.Count > 0)
			{
				Object[] list = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			while (s_loadQueue.Count > 0)
			{
				KeyValuePair<string, bool> load = s_loadQueue[0];
				s_loadQueue.RemoveAt(0);
				LoadNow(load.Key, load.Value);
			}
			Application.isLoadingLevel = false;
		}

		// ---- scenes ----
		internal static void QueueLoad(string name, bool additive)
		{
			Application.isLoadingLevel = true;
			s_loadQueue.Add(new KeyValuePair<string, bool>(name, additive));
		}

		private static void LoadNow(string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in s_objects.ToArray())
					if (go.transform.parent == null && !go.m_keep) DestroyNow(go);
				Application.loadedLevelName = name;
			}
			Print("scene", (additive ? "+ " : "") + name);
			bool known = false;
			try { known = SceneBuilder != null && SceneBuilder(name); }
			catch (Exception e) { Report(e); known = true; }
			if (!known) Print("scene", "no scene named " + name + " in the scene table");
			foreach (MonoBehaviour b in s_behaviours.ToArray()) Call(b, "OnLevelWasLoaded", 0);
		}

		// ---- objects ----
		internal static void Register(GameObject go)
		{
			if (go.m_prefab || go.m_registered) return;
			go.m_registered = true;
			s_objects.Add(go);
		}

		internal static object Construct(Type type)
		{
			try { return Activator.CreateInstance(type, true); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			if (!c.gameObject.m_prefab) s_behaviours.Add(b);
			if (s_suspend > 0 || c.gameObject.m_prefab) return;
			Wake(b);
		}

		private static void Wake(MonoBehaviour b)
		{
			if (!Alive(b) || !b.gameObject.activeInHierarchy) return;
			if (!b.m_awoken) { b.m_awoken = true; Call(b, "Awake", null); }
			if (Alive(b) && b.enabled && !b.m_enabledSent && b.gameObject.activeInHierarchy) { b.m_enabledSent = true; Call(b, "OnEnable", null); }
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (go.m_prefab || s_suspend > 0) return;
			foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (active) Wake(b);
				else
				{
					StopCoroutines(b, c => true);
					if (b.m_enabledSent) { b.m_enabledSent = false; Call(b, "OnDisable", null); }
				}
			}
		}

		internal static void EnabledChanged(Behaviour beh)
		{
			MonoBehaviour b = beh as MonoBehaviour;
			if (b == null || b.gameObject == null || b.gameObject.m_prefab || s_suspend > 0) return;
			if (b.enabled) Wake(b);
			else if (b.m_enabledSent) { b.m_enabledSent = false; Call(b, "OnDisable", null); }
		}

		internal static void QueueDestroy(Object o)
		{
			if (!ReferenceEquals(o, null) && !s_destroyQueue.Contains(o)) s_destroyQueue.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.m_destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.m_components.ToArray()) DestroyComponent(c);
				if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
				go.m_destroyed = true;
				s_objects.Remove(go);
				return;
			}
			Component comp = o as Component;
			if (comp != null)
			{
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				DestroyComponent(comp);
				comp.gameObject.m_components.Remove(comp);
				return;
			}
			o.m_destroyed = true;
		}

		private static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				StopCoroutines(b, x => true);
				if (b.m_enabledSent) { b.m_enabledSent = false; Call(b, "OnDisable", null); }
				if (b.m_awoken) Call(b, "OnDestroy", null);
				s_behaviours.Remove(b);
			}
			c.m_destroyed = true;
		}

		private static bool Alive(Component c) { return !c.m_destroyed && c.gameObject != null && !c.gameObject.m_destroyed; }

		internal static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int cut = path.IndexOf('/');
				string rootName = path.Substring(0, cut);
				foreach (GameObject go in s_objects)
				{
					if (go.transform.parent != null || go.name != rootName || !go.activeInHierarchy) continue;
					Transform t = go.transform.Find(path.Substring(cut + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				if (name.StartsWith("/")) return null;
				foreach (GameObject go in s_objects)
				{
					if (go.name != rootName || !go.activeInHierarchy) continue;
					Transform t = go.transform.Find(path.Substring(cut + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in s_objects)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		// ---- building scenes and prefabs ----
		/// <summary>
		/// Creates an object carrying the given components as a scene file would: serialized GameObject/Component fields
		/// left null get a child object carrying that component, then Awake/OnEnable run (unless the caller suspends).
		/// </summary>
		public static GameObject Spawn(string name, Transform parent, params Type[] components) { return Spawn(name, parent, null, components); }
		/// <summary>As Spawn; setup sets inspector values before Awake runs.</summary>
		public static GameObject Spawn(string name, Transform parent, Action<GameObject> setup, params Type[] components)
		{
			bool outer = s_made == null;
			if (outer) s_made = new List<GameObject>();
			List<GameObject> made = s_made;
			s_suspend++;
			GameObject go;
			try
			{
				go = SpawnSuspended(name, parent, components, made, 0);
				if (setup != null) setup(go);
			}
			finally
			{
				s_suspend--;
				if (outer) s_made = null;
			}
			if (outer && s_suspend == 0 && !go.m_prefab)
				foreach (GameObject m in made)
					foreach (MonoBehaviour b in m.GetComponents<MonoBehaviour>()) Wake(b);
			return go;
		}
		private static List<GameObject> s_made;

		private static GameObject SpawnSuspended(string name, Transform parent, Type[] components, List<GameObject> made, int depth)
		{
			GameObject go = new GameObject(name);
			made.Add(go);
			if (parent != null) go.transform.SetParent(parent);
			foreach (Type t in components)
			{
				if (go.GetComponent(t) == null || t == typeof(Transform)) { if (t != typeof(Transform)) go.AddComponent(t); }
				foreach (object attr in t.GetCustomAttributes(typeof(RequireComponent), true))
				{
					Type req = ((RequireComponent)attr).m_Type0;
					if (go.GetComponent(req) == null) go.AddComponent(req);
				}
			}
			foreach (Component c in go.m_components.ToArray())
			{
				Wire(c, made, depth);
				if (Inspector != null && c.GetType().Assembly != typeof(Engine).Assembly) Inspector(c);
			}
			return go;
		}

		private static void Wire(Component c, List<GameObject> made, int depth)
		{
			// Only the game's own components: a stand-in's fields are not what a scene file would fill.
			if (c.GetType().Assembly == typeof(Engine).Assembly) return;
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f) || f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					// Unity deserializes a string as "", an array or list as empty, a serializable class as a new one.
					if (ft == typeof(string)) { f.SetValue(c, ""); continue; }
					if (ft.IsArray) { f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0)); continue; }
					if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { f.SetValue(c, Activator.CreateInstance(ft)); continue; }
					if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null) { f.SetValue(c, Activator.CreateInstance(ft)); continue; }
					// A hidden field cannot have been wired in the inspector.
					if (depth >= 3 || f.IsDefined(typeof(HideInInspector), false)) continue;
					if (ft == typeof(GameObject))
						f.SetValue(c, SpawnSuspended(f.Name, c.transform, new Type[0], made, depth + 1));
					else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour))
					{
						GameObject child = SpawnSuspended(f.Name, c.transform, ft == typeof(Transform) ? new Type[0] : new[] { ft }, made, depth + 1);
						f.SetValue(c, child.GetComponent(ft));
					}
				}
			}
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		internal static Object LoadPrefab(string path)
		{
			Object cached;
			if (s_prefabs.TryGetValue(path, out cached)) return cached;
			if (PrefabBuilder == null) return null;
			GameObject go;
			s_building++;
			try { go = PrefabBuilder(path); }
			finally { s_building--; }
			if (go != null) s_prefabs[path] = go;
			return go;
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original)
		{
			if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				Object copy = (Object)Construct(original.GetType());
				CopyFields(original, copy, new Dictionary<Object, Object>(), true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject src = go ?? comp.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			s_suspend++;
			GameObject clone;
			try
			{
				clone = CloneHierarchy(src, null, map);
				foreach (KeyValuePair<Object, Object> kv in map)
					if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map, false);
				clone.name = src.name + "(Clone)";
			}
			finally { s_suspend--; }
			if (s_suspend == 0)
				foreach (MonoBehaviour b in clone.GetComponentsInChildren<MonoBehaviour>(true)) Wake(b);
			return go != null ? (Object)clone : map[comp];
		}

		private static GameObject CloneHierarchy(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			int keep = s_building;
			s_building = 0;
			GameObject dst = new GameObject(src.name);
			s_building = keep;
			dst.m_activeSelf = src.m_activeSelf;
			dst.layer = src.layer;
			dst.tag = src.tag;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localScale = src.transform.localScale;
			dst.transform.localRotation = src.transform.localRotation;
			if (parent != null) dst.transform.SetParent(parent);
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component n = dst.AddComponent(c.GetType());
				map[c] = n;
			}
			foreach (Transform child in src.transform.m_children) CloneHierarchy(child.gameObject, dst.transform, map);
			return dst;
		}

		private static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool all)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component)) break;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral || (!all && !IsSerialized(f))) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		private static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Array a = v as Array;
			if (a != null)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v, n = (IList)Activator.CreateInstance(t);
				foreach (object e in src) n.Add(CopyValue(e, map));
				return n;
			}
			return v;
		}

		// ---- messages ----
		private static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
			}
			s_methods[key] = m;
			return m;
		}

		/// <summary>Calls a message method by name if the behaviour has one; exceptions are reported, as Unity logs them.</summary>
		internal static object Call(Component c, string name, object arg)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return null;
			try
			{
				return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
			return null;
		}

		internal static object InvokeMethod(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) { Print("error", "Coroutine '" + name + "' couldn't be started"); return null; }
			try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}

		internal static void SendMessage(GameObject go, string name, object arg, bool require)
		{
			bool found = false;
			foreach (Component c in go.m_components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_destroyed) continue;
				if (FindMethod(c.GetType(), name) != null) { found = true; Call(c, name, arg); }
			}
			if (!found && require) Print("error", "SendMessage " + name + " has no receiver on " + go.name);
		}

		/// <summary>Sends a message to every live behaviour (OnApplicationPause, OnApplicationQuit, ...).</summary>
		public static void Broadcast(string name, object arg)
		{
			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (Alive(b) && b.gameObject.activeInHierarchy) Call(b, name, arg);
		}

		public static void Report(Exception e)
		{
			Errors.Add(e);
			Print("exception", e.GetType().Name + ": " + e.Message);
			int shown = 0;
			foreach (string frame in (e.StackTrace ?? "").Split('\n'))
			{
				if (frame.Contains("System.Reflection") || frame.Contains("(wrapper ") || shown >= 6) continue;
				Print("exception", "  " + frame.Trim());
				shown++;
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine { Owner = owner, Routine = routine, MethodName = methodName };
			co.Stack.Push(routine);
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
				if (c.Owner == (object)owner && which(c)) { c.Done = true; s_coroutines.Remove(c); }
		}

		private static void StepCoroutines()
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.Done) continue;
				if (!Alive(co.Owner) || !co.Owner.gameObject.activeInHierarchy) { co.Done = true; s_coroutines.Remove(co); continue; }
				if (co.ResumeFrame >= FrameCount) continue;
				if (!Ready(co)) continue;
				Step(co);
			}
		}

		private static bool Ready(Coroutine co)
		{
			object w = co.Waiting;
			if (w == null) return true;
			if (w is WaitForSeconds) return Time.time >= co.ResumeTime;
			if (w is Coroutine) return ((Coroutine)w).Done;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}

		private static void Step(Coroutine co)
		{
			co.Waiting = null;
			while (co.Stack.Count > 0)
			{
				IEnumerator top = co.Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); more = false; co.Stack.Clear(); break; }
				if (!more) { co.Stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { co.Stack.Push((IEnumerator)y); continue; }
				co.Waiting = y;
				co.ResumeFrame = FrameCount;
				if (y is WaitForSeconds) co.ResumeTime = Time.time + ((WaitForSeconds)y).m_seconds;
				return;
			}
			co.Done = true;
			s_coroutines.Remove(co);
		}

		internal static IEnumerator InvokeLater(MonoBehaviour b, string name, float time)
		{
			yield return new WaitForSeconds(time);
			Call(b, name, null);
		}
	}
}
