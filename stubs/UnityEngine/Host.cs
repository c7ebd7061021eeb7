// Host-side control of the engine stand-in (not part of Unity's API; engine stand-in, not the real engine).
// Used by the example host and the tests: load the scene, run frames, send keys and clicks, read texts and logs.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		// PlayerPrefs file folder (default "save" under the current directory); set before LoadScene.
		public static string SaveDir = "save";
		// Host/test side: the folder Resources.Load reads from instead of <bin>/Assets/Resources when set (null = default);
		// set before LoadScene; Reset keeps it (e.g. a test's copy with another config.txt).
		public static string ResourcesRoot;
		// Every Debug.Log line; LogError lines start with "[error] ", LogWarning lines with "[warning] " (thread-safe add).
		public static List<string> Logs = new List<string>();
		public static event Action<string> OnLog;
		// Every sound started (AudioSource.Play/PlayOneShot): the clip name here, the line "[sound] <name>" through OnSound.
		public static List<string> Sounds = new List<string>();
		public static event Action<string> OnSound;
		// Set by Application.Quit.
		public static bool QuitRequested;

		static readonly object logGate = new object();

		// Destroys everything (no messages) and resets time, timeScale (1), input, coroutines, invokes, the PlayerPrefs cache and the Resources cache.
		public static void Reset() {
			Engine.Reset();
			lock (logGate) {
				if (Logs != null) Logs.Clear();
			}
			Sounds.Clear();
			QuitRequested = false;
		}

		public static void Seed(int seed) {
			Random.Seed(seed);
		}

		// Loads the scene JSON (default Assets/Scene/devildom.json under the base directory) and runs Awake/OnEnable.
		public static void LoadScene(string path = null) {
			SceneLoader.LoadScene(path);
		}

		// One frame: Start for new components, FixedUpdate + WaitForFixedUpdate (when timeScale > 0), time advance,
		// coroutines (null/WaitForSeconds/WWW) and Invokes, Update, Animation clips, WaitForEndOfFrame, deferred Destroy.
		public static void Frame() {
			Engine.Frame();
		}

		public static void Frames(int n) {
			for (int i = 0; i < n; i++) Frame();
		}

		// Frames(ceil(seconds / 0.02)), whatever the timeScale.
		public static void Run(float seconds) {
			Frames((int)Math.Ceiling(seconds / (double)Time.Step - 1e-6));
		}

		// GetKey is true while held; GetKeyDown on the first frame held.
		public static void Hold(KeyCode k) {
			Input.Hold(k);
		}

		public static void Release(KeyCode k) {
			Input.Release(k);
		}

		// GetKeyDown and GetKey true for exactly the next frame, which is run.
		public static void Press(KeyCode k) {
			bool was = Input.held.Contains(k);
			if (was) Input.down.Add(k);
			else Input.Hold(k);
			Frame();
			if (!was) Input.Release(k);
		}

		// A pointer click on the object at that scene path (its IPointerClickHandlers, e.g. Button.onClick); false if there is no such active object.
		public static bool Click(string path) {
			GameObject go = At(path);
			if (go == null || !go.activeInHierarchy) return false;
			ExecuteEvents.Execute<IPointerClickHandler>(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
			return true;
		}

		// Sets the text of the InputField at that path; false if there is no such active object or it has no InputField.
		public static bool Type(string path, string text) {
			GameObject go = At(path);
			if (go == null || !go.activeInHierarchy) return false;
			InputField f = go.FindComponent(typeof(InputField)) as InputField;
			if (f == null) return false;
			f.text = text;
			return true;
		}

		// The object at that full scene path ("Canvas/Entrance/Button"), active or not; null if absent (nothing is created).
		public static GameObject At(string path) {
			if (path == null) return null;
			string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			foreach (Transform r in Engine.roots.ToArray()) {
				GameObject g = Match(r, parts, 0);
				if (g != null) return g;
			}
			return null;
		}

		static GameObject Match(Transform t, string[] parts, int i) {
			if (t._destroyed || t._go.name != parts[i]) return null;
			if (i == parts.Length - 1) return t._go;
			foreach (Transform ch in t._children.ToArray()) {
				GameObject g = Match(ch, parts, i + 1);
				if (g != null) return g;
			}
			return null;
		}

		// Texts on screen: enabled Text and (any) InputField components active in the hierarchy with a non-empty text, as (path, text), in hierarchy order.
		public static List<KeyValuePair<string, string>> Texts() {
			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
			foreach (GameObject g in All()) {
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g._components) {
					Text tx = c as Text;
					if (tx != null && !tx._destroyed && tx._enabled && !string.IsNullOrEmpty(tx.text)) list.Add(new KeyValuePair<string, string>(PathOf(g._transform), tx.text));
					InputField inp = c as InputField;	// an input field shows its text too, also while disabled (its text child still draws it)
					if (inp != null && !inp._destroyed && !string.IsNullOrEmpty(inp.text)) list.Add(new KeyValuePair<string, string>(PathOf(g._transform), inp.text));
				}
			}
			return list;
		}

		// Every live scene object (roots and descendants), depth-first.
		public static IEnumerable<GameObject> All() {
			return Engine.AllObjects();
		}

		public static string PathOf(Transform t) {
			if (ReferenceEquals(t, null)) return null;
			string p = t._go != null ? t._go.name : "";
			for (Transform a = t._parent; a != null; a = a._parent) p = a._go.name + "/" + p;
			return p;
		}

		internal static void AddLog(string line) {
			lock (logGate) {
				if (Logs == null) Logs = new List<string>();
				Logs.Add(line);
			}
			Action<string> h = OnLog;
			if (h != null) h(line);
		}

		internal static void Sound(string name) {
			Sounds.Add(name);
			Action<string> h = OnSound;
			if (h != null) h("[sound] " + name);
		}
	}
}
