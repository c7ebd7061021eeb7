// Stand-in for Unity's UnityEngine.Object, Component, Behaviour and the inspector attributes (engine stand-in, not the real engine).
using System;

namespace UnityEngine
{
	// Base of every engine object. A destroyed object compares equal to null and converts to false ("fake null").
	public class Object
	{
		internal string _name = "";
		internal bool _destroyed;

		public virtual string name {
			get { return _name; }
			set { _name = value ?? ""; }
		}

		internal static bool IsNull(Object o) {
			return ReferenceEquals(o, null) || o._destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return !IsNull(o);
		}

		public override bool Equals(object other) {
			return base.Equals(other);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		// Deferred to the end of the current frame (GameObject or Component).
		public static void Destroy(Object obj) {
			Engine.DestroyDeferred(obj);
		}

		public static void DestroyImmediate(Object obj) {
			Engine.DestroyNow(obj);
		}

		// Deep copy of the object tree with its components' field values; references inside the tree point into the copy.
		public static T Instantiate<T>(T original) where T : Object {
			return (T)Engine.Instantiate(original, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			return (T)Engine.Instantiate(original, parent);
		}
	}

	// A part of a GameObject.
	public class Component : Object
	{
		internal GameObject _go;
		internal bool _awoken, _started;
		internal Action _update, _fixedUpdate;

		public override string name {
			get { return _go != null ? _go.name : _name; }
		}

		public GameObject gameObject {
			get { return _go; }
		}

		public Transform transform {
			get { return _go != null ? _go._transform : null; }
		}

		public T GetComponent<T>() {
			return _go != null ? _go.GetComponent<T>() : default(T);
		}

		public T GetComponentInChildren<T>() {
			return _go != null ? _go.GetComponentInChildren<T>() : default(T);
		}

		public T[] GetComponentsInChildren<T>() {
			return _go != null ? _go.GetComponentsInChildren<T>() : new T[0];
		}

		public T[] GetComponents<T>() {
			return _go != null ? _go.GetComponents<T>() : new T[0];
		}

		public T GetComponentInParent<T>() {
			return _go != null ? _go.GetComponentInParent<T>() : default(T);
		}
	}

	// A component that can be enabled or disabled (Update/FixedUpdate stop while disabled; coroutines and Invokes go on).
	public class Behaviour : Component
	{
		internal bool _enabled = true;
		internal bool _enabledState;	// OnEnable has been sent and OnDisable not yet

		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled == value) return;
				_enabled = value;
				Engine.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled {
			get { return _enabled && _go != null && _go.activeInHierarchy; }
		}
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
		protected PropertyAttribute() {
		}
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		public HeaderAttribute(string header) { }
	}
}
