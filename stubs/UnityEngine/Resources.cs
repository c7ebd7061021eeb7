// Stand-in for Unity's UnityEngine.Resources, TextAsset, Application, RuntimePlatform and WWW (engine stand-in, not the real engine).
// Resources root: <bin>/Assets/Resources/ (or Host.ResourcesRoot when a host or test sets it). StreamingAssets: <bin>/Assets/StreamingAssets (no trailing slash).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal string _text = "";

		public string text { get { return _text; } }
	}

	// Load(path): TextAsset from <path>.txt/.json (null when missing; also the untyped Load); GameObject from the prefab file
	// <path>.json (an inactive template outside the scene, built once; a blank template when missing);
	// Sprite/AudioClip/RuntimeAnimatorController = blank placeholder named by path.
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExts = { ".txt", ".json" };

		static string Root {
			get { return Host.ResourcesRoot ?? Path.Combine(AppContext.BaseDirectory, "Assets", "Resources"); }
		}

		public static T Load<T>(string path) where T : Object {
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path) {
			return Load(path, typeof(TextAsset));
		}

		static Object Load(string path, Type type) {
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
				if (f == null) return null;
				TextAsset t = new TextAsset();
				t._text = WWW.Decode(File.ReadAllBytes(f));
				t._name = name;
				return t;
			}
			if (type == typeof(GameObject)) {
				string f = FindFile(path, new[] { ".json" });
				GameObject g = f != null ? SceneLoader.LoadPrefab(f) : null;
				if (g == null) g = new GameObject(name, null, true);
				return g;
			}
			return Engine.Placeholder(type, path);
		}

		// The file for <path><ext> under the Resources root.
		static string FindFile(string path, string[] exts) {
			foreach (string ext in exts) {
				string f = Path.Combine(Root, path + ext);
				if (File.Exists(f)) return f;
			}
			return null;
		}

		internal static void ClearCache() {
			foreach (Object o in cache.Values) {
				GameObject g = o as GameObject;
				if (g != null) g._destroyed = true;
			}
			cache.Clear();
		}
	}

	public enum RuntimePlatform { WindowsEditor = 7, Android = 11 }

	public static class Application
	{
		public static string streamingAssetsPath {
			get { return Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets").TrimEnd('/', '\\'); }
		}

		// Android-like (a TV box), never the Windows editor.
		public static RuntimePlatform platform {
			get { return RuntimePlatform.Android; }
		}

		// Saves PlayerPrefs (as Unity does on quit) and asks the host to stop.
		public static void Quit() {
			PlayerPrefs.Save();
			Host.QuitRequested = true;
		}
	}

	// A file path is read at once in the constructor; http(s) is fetched with HttpClient in the background
	// (HttpClient follows the http_proxy setting). As a yield instruction it resumes the coroutine when done.
	public class WWW : CustomYieldInstruction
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
			try {
				if (File.Exists(_url)) _bytes = File.ReadAllBytes(_url);
				else _error = "Couldn't open file " + _url;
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

		public bool isDone { get { return done; } }
		public byte[] bytes { get { return done ? _bytes : new byte[0]; } }
		public string text { get { return done ? Decode(_bytes) : ""; } }
		public string error { get { return done ? _error : null; } }
		public override bool keepWaiting { get { return !done; } }
	}
}
