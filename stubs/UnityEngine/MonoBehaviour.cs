// Stand-in for Unity's UnityEngine.MonoBehaviour, Coroutine and yield instructions (engine stand-in, not the real engine).
// Messages (Awake, OnEnable, Start, Update, ...) are NOT declared here: the engine finds them by reflection on the runtime type.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

		// Runs the body at once up to its first yield, then from the frame loop.
		public Coroutine StartCoroutine(IEnumerator routine) {
			return Engine.StartCoroutine(this, routine);
		}

		// Also stops the coroutine that is running right now (it does not resume after its current yield).
		public void StopCoroutine(Coroutine routine) {
			if (routine != null) routine.Stop();
		}

		public void StopAllCoroutines() {
			foreach (Coroutine c in _coroutines.ToArray()) c.Stop();
			_coroutines.Clear();
		}

		// Calls the parameterless method (any access) of that name after `time` seconds of scaled time.
		public void Invoke(string methodName, float time) {
			Engine.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke() {
			Engine.CancelInvoke(this);
		}

		public static void print(object message) {
			Debug.Log(message);
		}
	}

	// Handle of a running coroutine (can itself be yielded: the caller resumes when it has finished).
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly List<IEnumerator> stack = new List<IEnumerator>();
		internal bool done;
		internal Engine.Wait wait;
		internal double resumeAt;
		internal CustomYieldInstruction custom;
		internal Coroutine waitFor;

		internal Coroutine() {
		}

		internal void Stop() {
			done = true;
			stack.Clear();
			if (owner != null) owner._coroutines.Remove(this);
		}
	}

	// Waits in scaled time.
	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate
	{
	}

	public sealed class WaitForEndOfFrame
	{
	}

	// Resumes the coroutine once keepWaiting is false (checked every frame).
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
}
