// Stand-in for Unity's player loop: activation, messages, coroutines, Invoke, Destroy and Instantiate (engine stand-in, not the real engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Engine
	{
		internal const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static readonly List<Transform> roots = new List<Transform>();
		internal static int suspend;	// > 0 while building a scene/prefab/clone: no messages are sent
		static readonly List<Component> ticking = new List<Component>();	// components with Start/Update/FixedUpdate
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static double fixedAccum;

		internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Custom, Coroutine }

		sealed class Invocation
		{
			public MonoBehaviour target;
			public string name;
			public double due;
			public bool cancelled;
		}

		// ---------- messages ----------

		sealed class Messages
		{
			public MethodInfo Awake, OnEnable, OnDisable, Start, Update, FixedUpdate;
		}

		static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

		// A parameterless instance method of that name, any access, on the type or its bases (most derived first).
		internal static MethodInfo FindMethod(Type type, string name) {
			MethodInfo found;
			if (methodCache.TryGetValue((type, name), out found)) return found;
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				foreach (MethodInfo mi in t.GetMethods(AllInstance)) {
					if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length == 0) { found = mi; break; }
				}
				if (found != null) break;
			}
			methodCache[(type, name)] = found;
			return found;
		}

		static Messages MessagesOf(Type t) {
			Messages m;
			if (!messageCache.TryGetValue(t, out m)) {
				m = new Messages {
					Awake = FindMethod(t, "Awake"), OnEnable = FindMethod(t, "OnEnable"), OnDisable = FindMethod(t, "OnDisable"),
					Start = FindMethod(t, "Start"), Update = FindMethod(t, "Update"), FixedUpdate = FindMethod(t, "FixedUpdate")
				};
				messageCache[t] = m;
			}
			return m;
		}

		static void Send(Component c, MethodInfo mi) {
			if (mi != null) Call(delegate { mi.Invoke(c, null); }, c.GetType().Name + "." + mi.Name);
		}

		internal static void Call(Action a, string where) {
			try {
				a();
			} catch (TargetInvocationException ex) {
				Debug.LogError(Describe(ex.InnerException ?? ex, where));
			} catch (Exception ex) {
				Debug.LogError(Describe(ex, where));
			}
		}

		// "Type: message (in where)" and the first lines of the stack.
		internal static string Describe(Exception e, string where) {
			string s = e.GetType().Name + ": " + e.Message + (where != null ? " (in " + where + ")" : "");
			if (e.StackTrace != null) {
				int n = 0;
				foreach (string line in e.StackTrace.Split('\n')) {
					if (line.Contains(" System.Reflection.") || line.Contains(" UnityEngine.Engine.") || line.Contains(" UnityEngine.Events.")) continue;
					s += "\n" + line.TrimEnd('\r');
					if (++n == 4) break;
				}
			}
			return s;
		}

		// ---------- components and activation ----------

		internal static bool CanCreate(Type t) {
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
				&& t != typeof(Transform) && t != typeof(RectTransform);
		}

		internal static Component AddComponent(GameObject go, Type type, bool fillArt) {
			if (go == null || go._destroyed) return null;
			if (type == typeof(Transform) || type == typeof(RectTransform)) return go._transform;
			if (type == typeof(Renderer)) type = typeof(SpriteRenderer);	// a 2D game: the renderer made for a lookup is a sprite renderer
			if (!CanCreate(type)) {
				Debug.LogError("AddComponent: cannot add " + type.Name + " to " + go.name + " (not a concrete Component)");
				return null;
			}
			Component c;
			try {
				c = (Component)Activator.CreateInstance(type, true);
			} catch (TargetInvocationException ex) {
				Debug.LogError(Describe(ex.InnerException ?? ex, type.Name + " constructor"));
				return null;
			}
			c._go = go;
			go._components.Add(c);
			if (fillArt) FillArt(c);
			Messages m = MessagesOf(type);
			if (m.Start != null || m.Update != null || m.FixedUpdate != null) {
				c._update = MakeAction(c, m.Update);
				c._fixedUpdate = MakeAction(c, m.FixedUpdate);
				ticking.Add(c);
			}
			if (suspend == 0 && go.activeInHierarchy) Wake(c, go);
			return c;
		}

		static Action MakeAction(Component c, MethodInfo mi) {
			return mi == null ? null : (Action)mi.CreateDelegate(typeof(Action), c);
		}

		// Awake (first time), then OnEnable if enabled; false when Awake left the object inactive.
		static bool Wake(Component c, GameObject go) {
			Messages m = MessagesOf(c.GetType());
			if (!c._awoken) {
				c._awoken = true;
				Send(c, m.Awake);
			}
			if (!go.activeInHierarchy) return false;
			Behaviour b = c as Behaviour;
			if (b != null && !b._destroyed && b._enabled && !b._enabledState) {
				b._enabledState = true;
				Send(b, m.OnEnable);
			}
			return true;
		}

		// OnDisable if OnEnable was sent.
		static void Disable(Behaviour b) {
			if (b == null || !b._enabledState) return;
			b._enabledState = false;
			Send(b, MessagesOf(b.GetType()).OnDisable);
		}

		// The object just became active in the hierarchy: Awake (first time) then OnEnable per component, then the children.
		internal static void ActivateTree(GameObject go) {
			foreach (Component c in go._components.ToArray()) {
				if (c._destroyed) continue;
				if (!go.activeInHierarchy || !Wake(c, go)) return;
			}
			foreach (Transform ch in go._transform._children.ToArray()) {
				if (!go.activeInHierarchy) return;
				if (!ch._destroyed && ch._go._activeSelf) ActivateTree(ch._go);
			}
		}

		// The object just became inactive in the hierarchy: OnDisable, and its coroutines stop (Invokes go on).
		internal static void DeactivateTree(GameObject go) {
			foreach (Component c in go._components.ToArray()) {
				Disable(c as Behaviour);
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) mb.StopAllCoroutines();
			}
			foreach (Transform ch in go._transform._children.ToArray()) {
				if (!ch._destroyed && ch._go._activeSelf) DeactivateTree(ch._go);
			}
		}

		internal static void EnabledChanged(Behaviour b) {
			if (b._destroyed || suspend > 0 || !b._awoken || b._go == null || !b._go.activeInHierarchy) return;
			if (b._enabled && !b._enabledState) {
				b._enabledState = true;
				Send(b, MessagesOf(b.GetType()).OnEnable);
			} else if (!b._enabled) {
				Disable(b);
			}
		}

		// Self and ancestors active (prefab templates included).
		internal static bool ActiveChain(GameObject go) {
			for (Transform t = go._transform; t != null; t = t._parent) {
				if (!t._go._activeSelf) return false;
			}
			return true;
		}

		internal static Transform CreateChild(Transform parent, string name) {
			GameObject g = new GameObject(name, parent, false);
			if (suspend == 0 && g.activeInHierarchy) ActivateTree(g);
			return g._transform;
		}

		internal static IEnumerable<GameObject> AllObjects() {
			List<GameObject> list = new List<GameObject>();
			foreach (Transform r in roots.ToArray()) Collect(r, list);
			return list;
		}

		static void Collect(Transform t, List<GameObject> list) {
			if (t._destroyed) return;
			list.Add(t._go);
			foreach (Transform ch in t._children.ToArray()) Collect(ch, list);
		}

		// ---------- art placeholders ----------

		internal static bool IsArt(Type t) {
			return typeof(Sprite).IsAssignableFrom(t) || typeof(AudioClip).IsAssignableFrom(t) || typeof(RuntimeAnimatorController).IsAssignableFrom(t);
		}

		internal static bool IsEngineBase(Type t) {
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object)
				|| t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(object);
		}

		internal static Object Placeholder(Type t, string name) {
			Object o = (Object)Activator.CreateInstance(t, true);
			o._name = name;
			return o;
		}

		// Art fields (Sprite, AudioClip, RuntimeAnimatorController, arrays and lists of them) left null or empty get blank art (4 for collections).
		static void FillArt(Component c) {
			for (Type t = c.GetType(); !IsEngineBase(t); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(AllInstance)) {
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) continue;
					Type ft = f.FieldType;
					string n = c.GetType().Name + "." + f.Name;
					if (IsArt(ft)) {
						if (ReferenceEquals(f.GetValue(c), null)) f.SetValue(c, Placeholder(ft, n));
					} else if (ft.IsArray && ft.GetArrayRank() == 1 && IsArt(ft.GetElementType())) {
						Array a = (Array)f.GetValue(c);
						if (a == null || a.Length == 0) {
							a = Array.CreateInstance(ft.GetElementType(), 4);
							for (int i = 0; i < 4; i++) a.SetValue(Placeholder(ft.GetElementType(), n + "[" + i + "]"), i);
							f.SetValue(c, a);
						}
					} else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsArt(ft.GetGenericArguments()[0])) {
						IList l = (IList)f.GetValue(c);
						if (l == null || l.Count == 0) {
							if (l == null) l = (IList)Activator.CreateInstance(ft);
							for (int i = 0; i < 4; i++) l.Add(Placeholder(ft.GetGenericArguments()[0], n + "[" + i + "]"));
							f.SetValue(c, l);
						}
					}
				}
			}
		}

		// ---------- destroy ----------

		internal static void DestroyDeferred(Object obj) {
			if (Object.IsNull(obj)) return;
			if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj) {
			if (Object.IsNull(obj)) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				if (go.activeInHierarchy) DeactivateTree(go);
				MarkDestroyed(go._transform);
				go._transform.Detach();
				return;
			}
			if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			Component c = obj as Component;
			if (c != null) {
				Disable(c as Behaviour);
				MarkComponent(c);
				if (c._go != null) c._go._components.Remove(c);
				return;
			}
			obj._destroyed = true;
		}

		static void MarkDestroyed(Transform t) {
			t._go._destroyed = true;
			foreach (Component c in t._go._components.ToArray()) MarkComponent(c);
			foreach (Transform ch in t._children.ToArray()) MarkDestroyed(ch);
		}

		static void MarkComponent(Component c) {
			c._destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				mb.StopAllCoroutines();
				CancelInvoke(mb);
			}
		}

		static void ProcessDestroys() {
			while (pendingDestroy.Count > 0) {
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}

		// ---------- instantiate ----------

		// The game instantiates GameObjects only.
		internal static Object Instantiate(Object original, Transform parent) {
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (Object.IsNull(parent)) parent = null;
			GameObject src = (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root;
			suspend++;
			try {
				root = CloneTree(src, parent, map, pairs);
				root._name = src._name + "(Clone)";
				if (parent == null && src._transform._parent != null) root._transform._localPosition = src._transform.position;
				foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			} finally {
				suspend--;
			}
			if (suspend == 0 && root.activeInHierarchy) ActivateTree(root);
			return root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs) {
			GameObject go = new GameObject(src._name, parent, false);
			go._activeSelf = src._activeSelf;
			RectTransform st = src._transform, dt = go._transform;
			dt._localPosition = st._localPosition;
			dt._localScale = st._localScale;
			dt._sizeDelta = st._sizeDelta;
			map[src] = go;
			map[st] = dt;
			foreach (Component c in src._components.ToArray()) {
				if (c is Transform || c._destroyed) continue;
				Component d = AddComponent(go, c.GetType(), false);
				if (d == null) continue;
				map[c] = d;
				pairs.Add(new KeyValuePair<Component, Component>(c, d));
			}
			foreach (Transform ch in st._children.ToArray()) {
				if (!ch._destroyed) CloneTree(ch._go, dt, map, pairs);
			}
			return go;
		}

		// Copies what Unity would serialize: fields (any access) except [NonSerialized], readonly, delegates and non-list collections.
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map) {
			for (Type t = src.GetType(); !IsEngineBase(t); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(AllInstance)) {
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral || !Copyable(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
				}
			}
			Behaviour sb = src as Behaviour;
			if (sb != null) ((Behaviour)dst)._enabled = sb._enabled;
		}

		static bool Copyable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
			if (t.IsAbstract || t.IsInterface || typeof(IEnumerable).IsAssignableFrom(t)) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth) {
			if (v == null) return null;
			Object o = v as Object;
			if (o != null) {
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (depth > 16) return null;
			Array a = v as Array;
			if (a != null) {
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
				return nl;
			}
			object n = NewPlain(t);
			CopyFields(v, n, map);
			return n;
		}

		internal static object NewPlain(Type t) {
			try {
				return Activator.CreateInstance(t, true);
			} catch (MissingMethodException) {
				return RuntimeHelpers.GetUninitializedObject(t);
			}
		}

		// ---------- coroutines ----------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (routine == null) {
				Debug.LogError("StartCoroutine: routine is null (" + owner.GetType().Name + ")");
				return null;
			}
			if (owner._destroyed || owner._go == null || !owner._go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive! (" + owner.GetType().Name + ")");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.stack.Add(routine);
			owner._coroutines.Add(c);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c) {
			while (!c.done) {
				IEnumerator top = c.stack[c.stack.Count - 1];
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception ex) {
					Debug.LogError(Describe(ex, c.owner.GetType().Name + " coroutine"));
					c.Stop();
					return;
				}
				if (c.done) return;
				if (!moved) {
					c.stack.RemoveAt(c.stack.Count - 1);
					if (c.stack.Count == 0) {
						c.Stop();
						return;
					}
					continue;
				}
				object y = top.Current;
				c.custom = null;
				c.waitFor = null;
				if (y == null) {
					c.wait = Wait.Frame;
				} else if (y is WaitForSeconds) {
					c.wait = Wait.Seconds;
					c.resumeAt = Time._time + ((WaitForSeconds)y).seconds;
				} else if (y is WaitForFixedUpdate) {
					c.wait = Wait.Fixed;
				} else if (y is WaitForEndOfFrame) {
					c.wait = Wait.EndOfFrame;
				} else if (y is Coroutine) {
					if (((Coroutine)y).done) continue;
					c.wait = Wait.Coroutine;
					c.waitFor = (Coroutine)y;
				} else if (y is CustomYieldInstruction) {
					c.wait = Wait.Custom;
					c.custom = (CustomYieldInstruction)y;
				} else if (y is IEnumerator) {
					c.stack.Add((IEnumerator)y);
					continue;
				} else {
					c.wait = Wait.Frame;
				}
				return;
			}
		}

		static void Resume(bool fixedPhase, bool endPhase) {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done) continue;
				if (c.owner._destroyed || !c.owner._go.activeInHierarchy) {
					c.Stop();
					continue;
				}
				bool due;
				switch (c.wait) {
				case Wait.Fixed: due = fixedPhase; break;
				case Wait.EndOfFrame: due = endPhase; break;
				case Wait.Frame: due = !fixedPhase && !endPhase; break;
				case Wait.Seconds: due = !fixedPhase && !endPhase && Time._time + 1e-6 >= c.resumeAt; break;
				case Wait.Coroutine: due = !fixedPhase && !endPhase && c.waitFor.done; break;
				case Wait.Custom:
					due = false;
					if (!fixedPhase && !endPhase) {
						try {
							due = !c.custom.keepWaiting;
						} catch (Exception ex) {
							Debug.LogError(Describe(ex, c.owner.GetType().Name + " coroutine"));
							c.Stop();
						}
					}
					break;
				default: due = false; break;
				}
				if (due && !c.done) Step(c);
			}
			coroutines.RemoveAll(x => x.done);
		}

		// ---------- invoke ----------

		internal static void AddInvoke(MonoBehaviour target, string name, float time) {
			if (target == null || name == null) return;
			if (FindMethod(target.GetType(), name) == null) {
				Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
				return;
			}
			invokes.Add(new Invocation { target = target, name = name, due = Time._time + Math.Max(0f, time) });
		}

		internal static void CancelInvoke(MonoBehaviour target) {
			foreach (Invocation i in invokes) {
				if (ReferenceEquals(i.target, target)) i.cancelled = true;
			}
			invokes.RemoveAll(i => i.cancelled);
		}

		static void RunInvokes() {
			Invocation[] list = invokes.ToArray();
			Array.Sort(list, (a, b) => a.due.CompareTo(b.due));
			foreach (Invocation i in list) {
				if (i.cancelled) continue;
				if (i.target._destroyed) {
					i.cancelled = true;
					continue;
				}
				if (Time._time + 1e-6 < i.due) continue;
				i.cancelled = true;
				MethodInfo mi = FindMethod(i.target.GetType(), i.name);
				MonoBehaviour target = i.target;
				Call(delegate { mi.Invoke(target, null); }, target.GetType().Name + "." + i.name + " (Invoke)");
			}
			invokes.RemoveAll(i => i.cancelled);
		}

		// ---------- frame ----------

		static bool Ready(Component c) {
			if (c._destroyed || !c._started) return false;
			Behaviour b = c as Behaviour;
			if (b != null && !b._enabled) return false;
			return c._go.activeInHierarchy;
		}

		static void RunStarts() {
			for (int pass = 0; pass < 8; pass++) {
				bool any = false;
				foreach (Component c in ticking.ToArray()) {
					if (c._started || !c._awoken || c._destroyed) continue;
					Behaviour b = c as Behaviour;
					if (b != null && !b._enabled) continue;
					if (!c._go.activeInHierarchy) continue;
					c._started = true;
					any = true;
					Send(c, MessagesOf(c.GetType()).Start);
				}
				if (!any) break;
			}
		}

		internal static void Frame() {
			Time._frameCount++;
			ticking.RemoveAll(c => c._destroyed);
			RunStarts();
			if (Time._timeScale > 0f) {
				fixedAccum += Time.Step * (double)Time._timeScale;
				int steps = 0;
				while (fixedAccum >= Time.Step - 1e-7 && steps < 10) {
					fixedAccum -= Time.Step;
					steps++;
					Time._deltaTime = Time.Step;
					foreach (Component c in ticking.ToArray()) {
						if (c._fixedUpdate != null && Ready(c)) Call(c._fixedUpdate, c.GetType().Name + ".FixedUpdate");
					}
					Resume(true, false);
				}
				if (steps == 10) fixedAccum = 0;
			}
			Time._deltaTime = Time.Step * Time._timeScale;
			Time._time += Time._deltaTime;
			Time._unscaledTime += Time.Step;
			Resume(false, false);
			RunInvokes();
			foreach (Component c in ticking.ToArray()) {
				if (c._update != null && Ready(c)) Call(c._update, c.GetType().Name + ".Update");
			}
			Animation.AdvanceAll(Time._deltaTime);
			Resume(false, true);
			ProcessDestroys();
			Input.ClearEdges();
		}

		// Destroys everything without messages.
		internal static void Reset() {
			foreach (Transform r in roots.ToArray()) MarkDestroyed(r);
			roots.Clear();
			ticking.Clear();
			foreach (Coroutine c in coroutines) c.done = true;
			coroutines.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
			Animation.playing.Clear();
			suspend = 0;
			fixedAccum = 0;
			Time.Reset();
			Input.Reset();
			Resources.ClearCache();
			PlayerPrefs.ClearCache();
		}
	}
}
