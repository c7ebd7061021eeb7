// Stand-in for Unity's art, animation, audio and camera types: Sprite, AudioClip, RuntimeAnimatorController, Renderer,
// SpriteRenderer, Animator, Animation (+AnimationClip/AnimationEvent), ParticleSystem, AudioSource, Camera, Canvas,
// CanvasGroup, Collider2D (engine stand-in, not the real engine: nothing is drawn or heard, state is kept).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// Blank art: a name and a size (SetNativeSize uses it).
	public class Sprite : Object
	{
		internal Vector2 size = new Vector2(48f, 48f);
	}

	public class AudioClip : Object
	{
		public float length = 1f;	// seconds; a non-looping source stops playing after it
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class Collider2D : Behaviour
	{
	}

	// Not a Behaviour: enabled is its own.
	public class Renderer : Component
	{
		public bool m_Enabled = true;
		public int sortingOrder;

		public bool enabled {
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite m_Sprite;
		public Color m_Color = Color.white;

		public Sprite sprite {
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public Color color {
			get { return m_Color; }
			set { m_Color = value; }
		}
	}

	// Keeps its parameters; there is no state machine.
	public class Animator : Behaviour
	{
		public RuntimeAnimatorController m_Controller;
		[NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public RuntimeAnimatorController runtimeAnimatorController {
			get { return m_Controller; }
			set { m_Controller = value; }
		}

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetTrigger(string name) { parameters[name] = true; }
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string function;
	}

	// Scene data: { "name": "PlayerAttack", "length": 0.5, "loop": false, "events": [ { "time": 0.25, "function": "TurnRed" } ] }
	public sealed class AnimationClip : Object
	{
		public float length;
		public bool loop;
		public AnimationEvent[] events = new AnimationEvent[0];

		internal AnimationEvent[] Sorted() {
			List<AnimationEvent> l = new List<AnimationEvent>();
			if (events != null) foreach (AnimationEvent e in events) if (e != null) l.Add(e);
			l.Sort((a, b) => a.time.CompareTo(b.time));
			return l.ToArray();
		}
	}

	// Plays clips in scaled time and calls each event's method (by name, any access) on every component of this GameObject.
	public class Animation : Behaviour
	{
		public AnimationClip[] clips = new AnimationClip[0];

		[NonSerialized] AnimationClip current;
		[NonSerialized] AnimationEvent[] currentEvents;
		[NonSerialized] float t;
		[NonSerialized] int next;
		[NonSerialized] bool fresh;
		[NonSerialized] int generation;

		internal static readonly List<Animation> playing = new List<Animation>();

		AnimationClip GetClip(string name) {
			if (clips != null) foreach (AnimationClip c in clips) if (c != null && c.name == name) return c;
			return null;
		}

		// A clip with no data finishes at once (no events) and gives false. The clip already playing is not rewound.
		public bool Play(string name) {
			if (!isActiveAndEnabled) return false;
			AnimationClip c = GetClip(name);
			if (c == null) {
				Stop();
				return false;
			}
			if (ReferenceEquals(current, c)) return true;
			generation++;
			current = c;
			currentEvents = c.Sorted();
			t = 0f;
			next = 0;
			fresh = true;
			if (!playing.Contains(this)) playing.Add(this);
			return true;
		}

		public void Stop() {
			generation++;
			current = null;
			playing.Remove(this);
		}

		void OnDisable() {
			Stop();
		}

		internal static void AdvanceAll(float dt) {
			foreach (Animation a in playing.ToArray()) {
				if (a._destroyed || a.current == null) {
					playing.Remove(a);
					continue;
				}
				if (!a.isActiveAndEnabled) continue;
				a.Advance(dt);
			}
		}

		void Advance(float dt) {
			if (fresh) fresh = false;
			else t += dt;
			int gen = generation;
			for (int cycles = 0; cycles < 100; cycles++) {
				while (next < currentEvents.Length && currentEvents[next].time <= t + 1e-5f) {
					Fire(currentEvents[next++]);
					if (gen != generation || _destroyed) return;
				}
				if (t + 1e-5f < current.length) return;
				if (current.loop && current.length > 0f) {
					t -= current.length;
					next = 0;
					continue;
				}
				current = null;
				playing.Remove(this);
				return;
			}
		}

		// The event's method (parameterless, any access) on every component of this GameObject that has it.
		void Fire(AnimationEvent e) {
			if (string.IsNullOrEmpty(e.function)) return;
			bool any = false;
			foreach (Component c in _go._components.ToArray()) {
				if (c._destroyed) continue;
				MethodInfo mi = Engine.FindMethod(c.GetType(), e.function);
				if (mi == null) continue;
				any = true;
				Component target = c;
				Engine.Call(delegate { mi.Invoke(target, null); }, c.GetType().Name + "." + e.function + " (AnimationEvent)");
			}
			if (!any) Debug.LogError("AnimationEvent '" + e.function + "' on animation '" + (current != null ? current.name : "") + "' has no receiver! (" + _go.name + ")");
		}
	}

	// Nothing is drawn; Play is the only call.
	public class ParticleSystem : Component
	{
		public void Play() { }
	}

	// Keeps its state; every sound started is reported as "[sound] <clip name>" through Host.OnSound.
	public class AudioSource : Behaviour
	{
		public AudioClip m_audioClip;
		public float volume = 1f;
		public bool loop;
		[NonSerialized] bool playing, paused;
		[NonSerialized] double endAt, remaining;

		public AudioClip clip {
			get { return m_audioClip; }
			set { m_audioClip = value; }
		}

		public bool isPlaying {
			get { return playing && !paused && (loop || Time._unscaledTime < endAt - 1e-6); }
		}

		public void Play() {
			if (!isActiveAndEnabled) {
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			paused = false;
			if (m_audioClip == null) {
				playing = false;
				return;
			}
			playing = true;
			endAt = Time._unscaledTime + m_audioClip.length;
			Host.Sound(m_audioClip.name);
		}

		public void Stop() {
			playing = false;
			paused = false;
		}

		public void Pause() {
			if (!playing || paused) return;
			remaining = endAt - Time._unscaledTime;
			paused = true;
		}

		// Without a Pause before, nothing happens.
		public void UnPause() {
			if (!paused) return;
			paused = false;
			endAt = Time._unscaledTime + remaining;
		}

		public void PlayOneShot(AudioClip c, float volumeScale) {
			if (c == null) return;
			if (!isActiveAndEnabled) {
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			Host.Sound(c.name);
		}
	}

	// World and screen coordinates are the same here.
	public class Camera : Behaviour
	{
		// The active object named "Main Camera" (created blank if there is none).
		public static Camera main {
			get { return GameObject.Find("Main Camera").GetComponent<Camera>(); }
		}

		public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
	}

	public class Canvas : Behaviour
	{
		// Camera.main.
		public Camera worldCamera {
			get { return Camera.main; }
		}
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}
