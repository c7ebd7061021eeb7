// Stand-in for Unity's UnityEngine.Resources, TextAsset, Application, RuntimePlatform and WWW (engine stand-in, not the real engine).
// Resources root: <bin>/Assets/Resources/ (or Host.ResourcesRoot when a host or test sets it). StreamingAssets: <bin>/Assets/StreamingAssets (no trailing slash).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] _bytes = new byte[0];
		internal string _text = "";

		public TextAsset() {
		}

		public TextAsset(string text) {
			_text = text ?? "";
			_bytes = Encoding.UTF8.GetBytes(_text);
		}

		public string text { get { return _text; } }
		public byte[] bytes { get { return _bytes; } }

		public override string ToString() {
			return _text;
		}
	}

	// Load(path): TextAsset from <path>.txt/.json/.bytes (null when missing); GameObject from the prefab file <path>.json
	// (an inactive template outside the scene, built once; a blank template when missing); a Component type = that
	// component on the prefab root; Sprite/AudioClip/RuntimeAnimatorController/other assets = blank placeholder named by path.
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExts = { ".txt", ".json", ".bytes", ".csv", ".xml" };

		internal static string Root {
			get { return Host.ResourcesRoot ?? Path.Combine(AppContext.BaseDirectory, "Assets", "Resources"); }
		}

		public static T Load<T>(string path) where T : Object {
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path) {
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type type) {
			if (path == null) return null;
			path = path.Replace('\\', '/').Trim('/');
			string key = type.FullName + "|" + path;
			Object o;
			if (cache.TryGetValue(key, out o) && !Object.IsNull(o)) return o;
			o = LoadNew(path, type);
			if (o != null) cache[key] = o;
			return o;
		}

		static Object LoadNew(string path, Type type) {
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(TextAsset)) {
				string f = FindFile(path, textExts);
				return f == null ? null : ReadText(f, name);
			}
			if (type == typeof(GameObject)) {
				string f = FindFile(path, new[] { ".json", ".prefab.json" });
				GameObject g = f != null ? SceneLoader.LoadPrefab(f, name) : null;
				if (g == null) g = new GameObject(name, null, true);
				return g;
			}
			if (typeof(Component).IsAssignableFrom(type)) {
				GameObject g = (GameObject)Load(path, typeof(GameObject));
				return g.GetComponent(type);
			}
			if (type == typeof(Object)) {
				string f = FindFile(path, textExts);
				if (f == null) return null;
				if (f.EndsWith(".json", StringComparison.OrdinalIgnoreCase) && SceneLoader.LooksLikePrefab(f)) return Load(path, typeof(GameObject));
				return ReadText(f, name);
			}
			if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract) return Engine.Placeholder(type, path);
			return null;
		}

		static TextAsset ReadText(string file, string name) {
			byte[] b = File.ReadAllBytes(file);
			TextAsset t = new TextAsset();
			t._bytes = b;
			t._text = WWW.Decode(b);
			t._name = name;
			return t;
		}

		// The file for <path><ext> under the Resources root; names match exactly, else ignoring case (as Unity does).
		internal static string FindFile(string path, string[] exts) {
			foreach (string ext in exts) {
				string exact = Path.Combine(Root, path + ext);
				if (File.Exists(exact)) return exact;
			}
			string dir = Root;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1; i++) {
				if (!Directory.Exists(dir)) return null;
				string next = null;
				foreach (string d in Directory.GetDirectories(dir)) {
					if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
				}
				if (next == null) return null;
				dir = next;
			}
			if (!Directory.Exists(dir)) return null;
			foreach (string ext in exts) {
				foreach (string f in Directory.GetFiles(dir)) {
					if (string.Equals(Path.GetFileName(f), parts[parts.Length - 1] + ext, StringComparison.OrdinalIgnoreCase)) return f;
				}
			}
			return null;
		}

		public static void UnloadUnusedAssets() {
		}

		internal static void ClearCache() {
			foreach (Object o in cache.Values) {
				GameObject g = o as GameObject;
				if (g != null) g._destroyed = true;
			}
			cache.Clear();
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Application
	{
		public static string streamingAssetsPath {
			get { return Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets").TrimEnd('/', '\\'); }
		}

		public static string dataPath {
			get { return Path.Combine(AppContext.BaseDirectory, "Assets"); }
		}

		public static string persistentDataPath {
			get { return Path.GetFullPath(Host.SaveDir ?? "save"); }
		}

		// Android-like (a TV box), never the Windows editor.
		public static RuntimePlatform platform {
			get { return RuntimePlatform.Android; }
		}

		public static bool isMobilePlatform { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static string version { get { return "1.0"; } }
		public static int targetFrameRate { get; set; }
		public static bool runInBackground { get; set; }

		// Saves PlayerPrefs (as Unity does on quit) and asks the host to stop.
		public static void Quit() {
			PlayerPrefs.Save();
			Host.QuitRequested = true;
		}

		public static void OpenURL(string url) {
			Debug.Log("OpenURL " + url);
		}
	}

	// A file path (or file:// URL) is read at once in the constructor; http(s) is fetched with HttpClient in the background
	// (HttpClient follows the http_proxy setting). As a yield instruction it resumes the coroutine when done.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static HttpClient client;
		static readonly object gate = new object();

		readonly string _url;
		volatile bool done;
		byte[] _bytes = new byte[0];
		string _error;

		public WWW(string url) {
			_url = url ?? "";
			if (_url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || _url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) {
				Task.Run(Fetch);
				return;
			}
			string path = _url;
			if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
				path = path.Substring(7);
				if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
			}
			try {
				if (File.Exists(path)) _bytes = File.ReadAllBytes(path);
				else _error = "Couldn't open file " + path;
			} catch (Exception e) {
				_error = e.Message;
			}
			done = true;
		}

		static HttpClient Client {
			get {
				lock (gate) {
					if (client == null) {
						HttpClientHandler h = new HttpClientHandler { UseProxy = true, Proxy = HttpClient.DefaultProxy };
						client = new HttpClient(h) { Timeout = TimeSpan.FromSeconds(30) };
					}
					return client;
				}
			}
		}

		async Task Fetch() {
			try {
				using (HttpResponseMessage r = await Client.GetAsync(_url).ConfigureAwait(false)) {
					_bytes = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!r.IsSuccessStatusCode) _error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			} catch (Exception e) {
				_error = e.Message;
			} finally {
				done = true;
			}
		}

		internal static string Decode(byte[] b) {
			if (b == null || b.Length == 0) return "";
			int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(b, start, b.Length - start);
		}

		public string url { get { return _url; } }
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
		public byte[] bytes { get { return done ? _bytes : new byte[0]; } }
		public string text { get { return done ? Decode(_bytes) : ""; } }
		public string error { get { return done ? _error : null; } }
		public override bool keepWaiting { get { return !done; } }

		public void Dispose() {
		}
	}
}
