using UnityEngine;

//Base of MonoComponent: the engine messages as public virtual methods, so a subclass can override them and hand them on.
public class BaseMono : MonoBehaviour {

	public virtual void FixedUpdate() {
	}

	public virtual void Update() {
	}

	public virtual void OnTriggerEnter2D(Collider2D c) {
	}

	public virtual void OnBecameInvisible() {
	}

	public virtual void OnDrawGizmos() {
	}
}
