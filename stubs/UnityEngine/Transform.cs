// Stand-in for Unity's UnityEngine.Transform and RectTransform (engine stand-in, not the real engine).
// Positions are hierarchical: world = parent.world + parent.lossyScale * local (component-wise). Rotation is not kept
// (the game only spins visuals and never reads it).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition;
		internal Vector3 _localScale = Vector3.one;

		internal Transform() {
		}

		public Transform parent {
			get { return _parent; }
		}

		public Vector3 localPosition {
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Vector3 localScale {
			get { return _localScale; }
			set { _localScale = value; }
		}

		Vector3 lossyScale {
			get {
				Vector3 s = _localScale;
				for (Transform p = _parent; p != null; p = p._parent) s = Vector3.Scale(s, p._localScale);
				return s;
			}
		}

		public Vector3 position {
			get {
				if (_parent == null) return _localPosition;
				return _parent.position + Vector3.Scale(_parent.lossyScale, _localPosition);
			}
			set {
				if (_parent == null) { _localPosition = value; return; }
				Vector3 pp = _parent.position, ps = _parent.lossyScale;
				_localPosition = new Vector3(Div(value.x - pp.x, ps.x), Div(value.y - pp.y, ps.y), Div(value.z - pp.z, ps.z));
			}
		}

		static float Div(float a, float b) {
			return b == 0f ? 0f : a / b;
		}

		public void Rotate(Vector3 eulers) {
		}

		// Keeps the world position and world scale.
		public void SetParent(Transform p) {
			if (p == null) p = null;	// a destroyed parent counts as none
			if (ReferenceEquals(p, _parent)) return;
			for (Transform a = p; a != null; a = a._parent) {
				if (ReferenceEquals(a, this)) {
					Debug.LogError("SetParent: " + name + " cannot become a child of its own descendant " + p.name);
					return;
				}
			}
			GameObject g = _go;
			bool was = g.activeInHierarchy;
			Vector3 wp = position, ws = lossyScale;
			Detach();
			_parent = p;
			if (p != null) p._children.Add(this);
			else if (!g._asset) Engine.roots.Add(this);
			position = wp;
			if (p != null) {
				Vector3 ps = p.lossyScale;
				_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			} else {
				_localScale = ws;
			}
			bool now = g.activeInHierarchy;
			if (Engine.suspend > 0) return;
			if (!was && now) Engine.ActivateTree(g);
			else if (was && !now) Engine.DeactivateTree(g);
		}

		internal void Detach() {
			if (_parent != null) _parent._children.Remove(this);
			else Engine.roots.Remove(this);
			_parent = null;
		}

		// Relative lookup by name or slash path, inactive children included. A missing child (chain) is created blank.
		public Transform Find(string n) {
			if (n == null) return null;
			Transform t = this;
			foreach (string part in n.Split('/')) {
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform ch in t._children) {
					if (!ch._destroyed && ch._go.name == part) { next = ch; break; }
				}
				if (next == null) next = Engine.CreateChild(t, part);
				t = next;
			}
			return t;
		}

		public Transform FindChild(string n) {
			return Find(n);
		}

		// The direct children, in sibling order (a snapshot: changes during the loop do not disturb it).
		public IEnumerator GetEnumerator() {
			return _children.ToArray().GetEnumerator();
		}
	}

	// Every GameObject's transform is a RectTransform. anchoredPosition is the (x, y) of localPosition.
	public sealed class RectTransform : Transform
	{
		internal Vector2 _sizeDelta = new Vector2(100f, 100f);

		internal RectTransform() {
		}

		public Vector2 sizeDelta {
			get { return _sizeDelta; }
			set { _sizeDelta = value; }
		}

		public Vector2 anchoredPosition {
			get { return new Vector2(_localPosition.x, _localPosition.y); }
			set { _localPosition = new Vector3(value.x, value.y, _localPosition.z); }
		}
	}
}
