// Stand-in for Unity's UnityEngine.GameObject (engine stand-in, not the real engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal RectTransform _transform;
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _asset;	// root of a loaded prefab (template, never in the scene, never awoken)

		// A new active object at the scene root.
		public GameObject(string name) : this(name, null, false) {
		}

		internal GameObject(string name, Transform parent, bool asset) {
			_name = name ?? "";
			_asset = asset;
			_transform = new RectTransform();
			_transform._go = this;
			_components.Add(_transform);
			if (parent != null) {
				_transform._parent = parent;
				parent._children.Add(_transform);
			} else if (!asset) {
				Engine.roots.Add(_transform);
			}
		}

		public Transform transform {
			get { return _transform; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return _activeSelf; }
		}

		// Self and every ancestor active, and part of the scene (prefab templates are never active in the hierarchy).
		public bool activeInHierarchy {
			get {
				if (_destroyed) return false;
				Transform t = _transform;
				while (true) {
					if (!t._go._activeSelf) return false;
					if (t._parent == null) return !t._go._asset;
					t = t._parent;
				}
			}
		}

		public void SetActive(bool value) {
			if (_activeSelf == value || _destroyed) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			bool now = activeInHierarchy;
			if (Engine.suspend > 0) return;
			if (!was && now) Engine.ActivateTree(this);
			else if (was && !now) Engine.DeactivateTree(this);
		}

		internal Component FindComponent(Type type) {
			for (int i = 0; i < _components.Count; i++) {
				Component c = _components[i];
				if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		// Existing component assignable to T; if none and T is a concrete Component type, one is added.
		public T GetComponent<T>() {
			Component c = FindComponent(typeof(T));
			if (c == null && !_destroyed && Engine.CanCreate(typeof(T))) c = Engine.AddComponent(this, typeof(T), true);
			return (T)(object)c;
		}

		public T[] GetComponents<T>() {
			List<T> list = new List<T>();
			foreach (Component c in _components) {
				if (!c._destroyed && c is T) list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		// Self first, then children depth-first (inactive children too); if nothing exists, added to this object.
		public T GetComponentInChildren<T>() {
			Component c = FindInChildren(_transform, typeof(T));
			if (c == null && !_destroyed && Engine.CanCreate(typeof(T))) c = Engine.AddComponent(this, typeof(T), true);
			return (T)(object)c;
		}

		static Component FindInChildren(Transform t, Type type) {
			Component c = t._go.FindComponent(type);
			if (c != null) return c;
			foreach (Transform ch in t._children) {
				if (ch._destroyed) continue;
				c = FindInChildren(ch, type);
				if (c != null) return c;
			}
			return null;
		}

		// Existing components only, depth-first in sibling order; objects inactive in their hierarchy are skipped (as in Unity).
		public T[] GetComponentsInChildren<T>() {
			List<T> list = new List<T>();
			CollectInChildren(_transform, list);
			return list.ToArray();
		}

		void CollectInChildren<T>(Transform t, List<T> list) {
			if (t._destroyed || !Engine.ActiveChain(t._go)) return;
			foreach (Component c in t._go._components) {
				if (!c._destroyed && c is T) list.Add((T)(object)c);
			}
			foreach (Transform ch in t._children.ToArray()) {
				CollectInChildren(ch, list);
			}
		}

		// Self, then ancestors; existing components only.
		public T GetComponentInParent<T>() {
			for (Transform t = _transform; t != null; t = t._parent) {
				Component c = t._go.FindComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		// Runs Awake (and OnEnable) at once when the object is active.
		public T AddComponent<T>() where T : Component {
			return (T)Engine.AddComponent(this, typeof(T), true);
		}

		// Active objects only (by name); when nothing is found a blank active root object of that name is created.
		public static GameObject Find(string name) {
			foreach (Transform r in Engine.roots.ToArray()) {
				GameObject g = FindActive(r, name);
				if (g != null) return g;
			}
			return new GameObject(name);
		}

		static GameObject FindActive(Transform t, string name) {
			if (t._destroyed || !t._go._activeSelf) return null;
			if (t._go.name == name) return t._go;
			foreach (Transform ch in t._children) {
				GameObject g = FindActive(ch, name);
				if (g != null) return g;
			}
			return null;
		}
	}
}
