// Stand-in for Unity's UnityEngine.PlayerPrefs (engine stand-in, not the real engine).
// Kept in memory; Save() writes one JSON file, Host.SaveDir/playerprefs.json: { "ints": {..}, "floats": {..}, "strings": {..} }.
// Loaded on first use (and again when Host.SaveDir changes). Missing keys give the defaults ("" for strings).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal const string FileName = "playerprefs.json";
		static Dictionary<string, int> ints;
		static Dictionary<string, float> floats;
		static Dictionary<string, string> strings;
		static string loadedFrom;
		static readonly object gate = new object();

		sealed class Data
		{
			public Dictionary<string, int> ints { get; set; }
			public Dictionary<string, float> floats { get; set; }
			public Dictionary<string, string> strings { get; set; }
		}

		static string FilePath {
			get { return Path.GetFullPath(Path.Combine(Host.SaveDir ?? "save", FileName)); }
		}

		static void Ensure() {
			string path = FilePath;
			if (ints != null && loadedFrom == path) return;
			ints = new Dictionary<string, int>();
			floats = new Dictionary<string, float>();
			strings = new Dictionary<string, string>();
			loadedFrom = path;
			if (!File.Exists(path)) return;
			try {
				Data d = JsonSerializer.Deserialize<Data>(File.ReadAllText(path));
				if (d != null) {
					if (d.ints != null) ints = d.ints;
					if (d.floats != null) floats = d.floats;
					if (d.strings != null) strings = d.strings;
				}
			} catch (Exception e) {
				Debug.LogError("PlayerPrefs: cannot read " + path + ": " + e.Message);
			}
		}

		internal static void ClearCache() {
			lock (gate) {
				ints = null;
				floats = null;
				strings = null;
				loadedFrom = null;
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) {
			lock (gate) { Ensure(); int v; return ints.TryGetValue(key, out v) ? v : defaultValue; }
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) {
			lock (gate) { Ensure(); float v; return floats.TryGetValue(key, out v) ? v : defaultValue; }
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) {
			lock (gate) { Ensure(); string v; return strings.TryGetValue(key, out v) ? v : defaultValue; }
		}

		// A key holds one type: setting it under another type replaces it.
		public static void SetInt(string key, int value) {
			lock (gate) { Ensure(); floats.Remove(key); strings.Remove(key); ints[key] = value; }
		}

		public static void SetFloat(string key, float value) {
			lock (gate) { Ensure(); ints.Remove(key); strings.Remove(key); floats[key] = value; }
		}

		public static void SetString(string key, string value) {
			lock (gate) { Ensure(); ints.Remove(key); floats.Remove(key); strings[key] = value ?? ""; }
		}

		public static bool HasKey(string key) {
			lock (gate) { Ensure(); return ints.ContainsKey(key) || floats.ContainsKey(key) || strings.ContainsKey(key); }
		}

		public static void Save() {
			lock (gate) {
				Ensure();
				try {
					Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
					string json = JsonSerializer.Serialize(new Data { ints = ints, floats = floats, strings = strings }, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
					string tmp = loadedFrom + ".tmp";
					File.WriteAllText(tmp, json);
					File.Move(tmp, loadedFrom, true);
				} catch (Exception e) {
					Debug.LogError("PlayerPrefs: cannot write " + loadedFrom + ": " + e.Message);
				}
			}
		}
	}
}
