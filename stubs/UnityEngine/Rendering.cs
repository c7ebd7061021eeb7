// Stand-in for Unity's art, animation, audio and camera types: Sprite, AudioClip, RuntimeAnimatorController, Renderer,
// SpriteRenderer, Animator, Animation (+AnimationClip/AnimationEvent), ParticleSystem, AudioSource, Camera, Canvas,
// CanvasGroup, Collider2D (engine stand-in, not the real engine: nothing is drawn or heard, state is kept).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// Blank art: a name and a size (SetNativeSize uses rect).
	public class Sprite : Object
	{
		public Rect rect = new Rect(0f, 0f, 48f, 48f);
		public float pixelsPerUnit = 100f;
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
		public string sortingLayerName = "Default";

		public bool enabled {
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool isVisible {
			get { return m_Enabled && _go != null && _go.activeInHierarchy; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite m_Sprite;
		public Color m_Color = Color.white;
		public bool flipX, flipY;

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
		public float speed = 1f;
		[NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		[NonSerialized] string state;

		public RuntimeAnimatorController runtimeAnimatorController {
			get { return m_Controller; }
			set { m_Controller = value; }
		}

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters[name] = false; }
		public void Play(string stateName) { state = stateName; }
		public string currentState { get { return state; } }
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string function;
		public int intParameter;
		public float floatParameter;
		public string stringParameter;

		public string functionName {
			get { return function; }
			set { function = value; }
		}
	}

	// Scene data: { "name": "PlayerAttack", "length": 0.5, "loop": false, "events": [ { "time": 0.25, "function": "TurnRed" } ] }
	public sealed class AnimationClip : Object
	{
		public float length;
		public bool loop;
		public AnimationEvent[] events = new AnimationEvent[0];

		public void AddEvent(AnimationEvent e) {
			List<AnimationEvent> l = new List<AnimationEvent>(events ?? new AnimationEvent[0]);
			l.Add(e);
			events = l.ToArray();
		}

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
		public AnimationClip m_Clip;
		public bool playAutomatically;	// default false here (Unity's default is true)

		[NonSerialized] AnimationClip current;
		[NonSerialized] AnimationEvent[] currentEvents;
		[NonSerialized] float t;
		[NonSerialized] int next;
		[NonSerialized] bool fresh;
		[NonSerialized] int generation;

		internal static readonly List<Animation> playing = new List<Animation>();

		public AnimationClip clip {
			get { return m_Clip != null ? m_Clip : (clips != null && clips.Length > 0 ? clips[0] : null); }
			set { m_Clip = value; }
		}

		public bool isPlaying {
			get { return current != null; }
		}

		public bool IsPlaying(string name) {
			return current != null && current.name == name;
		}

		public AnimationClip GetClip(string name) {
			if (clips != null) foreach (AnimationClip c in clips) if (c != null && c.name == name) return c;
			if (m_Clip != null && m_Clip.name == name) return m_Clip;
			return null;
		}

		public void AddClip(AnimationClip c, string newName) {
			if (c == null) return;
			c.name = newName;
			List<AnimationClip> l = new List<AnimationClip>(clips ?? new AnimationClip[0]);
			l.Add(c);
			clips = l.ToArray();
		}

		public bool Play() {
			AnimationClip c = clip;
			return c != null && Play(c.name);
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

		public void Stop(string name) {
			if (current != null && current.name == name) Stop();
		}

		void OnEnable() {
			if (playAutomatically && clip != null) Play(clip.name);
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

		static readonly Dictionary<(Type, string), MethodInfo> eventCache = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo EventMethod(Type type, string name) {
			MethodInfo found;
			if (eventCache.TryGetValue((type, name), out found)) return found;
			for (Type tp = type; tp != null && tp != typeof(Object) && found == null; tp = tp.BaseType) {
				foreach (MethodInfo mi in tp.GetMethods(Engine.AllInstance)) {
					if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1) { found = mi; break; }
				}
			}
			eventCache[(type, name)] = found;
			return found;
		}

		void Fire(AnimationEvent e) {
			if (string.IsNullOrEmpty(e.function)) return;
			bool any = false;
			foreach (Component c in _go._components.ToArray()) {
				if (c._destroyed) continue;
				MethodInfo mi = EventMethod(c.GetType(), e.function);
				if (mi == null) continue;
				any = true;
				object[] args = null;
				ParameterInfo[] ps = mi.GetParameters();
				if (ps.Length == 1) {
					Type pt = ps[0].ParameterType;
					object arg = null;
					if (pt == typeof(int)) arg = e.intParameter;
					else if (pt == typeof(float)) arg = e.floatParameter;
					else if (pt == typeof(string)) arg = e.stringParameter;
					else if (pt == typeof(AnimationEvent)) arg = e;
					else if (pt.IsValueType) arg = Activator.CreateInstance(pt);
					args = new object[] { arg };
				}
				Component target = c;
				Engine.Call(delegate { mi.Invoke(target, args); }, c.GetType().Name + "." + e.function + " (AnimationEvent)");
			}
			if (!any) Debug.LogError("AnimationEvent '" + e.function + "' on animation '" + (current != null ? current.name : "") + "' has no receiver! (" + _go.name + ")");
		}
	}

	public class ParticleSystem : Component
	{
		[NonSerialized] bool playing, paused;

		public bool isPlaying { get { return playing && !paused; } }
		public bool isPaused { get { return paused; } }
		public bool isStopped { get { return !playing; } }

		public void Play() { playing = true; paused = false; }
		public void Play(bool withChildren) { Play(); }
		public void Stop() { playing = false; paused = false; }
		public void Stop(bool withChildren) { Stop(); }
		public void Pause() { if (playing) paused = true; }
		public void Clear() { }
	}

	// Keeps its state; every sound started is reported as "[sound] <clip name>" through Host.OnSound.
	public class AudioSource : Behaviour
	{
		public AudioClip m_audioClip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake;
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

		public void PlayOneShot(AudioClip c) {
			PlayOneShot(c, 1f);
		}

		public void PlayOneShot(AudioClip c, float volumeScale) {
			if (c == null) return;
			if (!isActiveAndEnabled) {
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			Host.Sound(c.name);
		}

		void OnEnable() {
			if (playOnAwake && !playing) Play();
		}
	}

	// World and screen coordinates are the same here.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic = true;
		public Color backgroundColor = Color.black;
		public float depth;

		// The active object named "Main Camera" (created blank if there is none).
		public static Camera main {
			get { return GameObject.Find("Main Camera").GetComponent<Camera>(); }
		}

		public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public class Canvas : Behaviour
	{
		public Camera m_Camera;
		public RenderMode renderMode = RenderMode.ScreenSpaceCamera;
		public int sortingOrder;
		public bool overrideSorting;

		// The camera set in the data, else Camera.main.
		public Camera worldCamera {
			get { return m_Camera != null ? m_Camera : Camera.main; }
			set { m_Camera = value; }
		}
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
	}
}
