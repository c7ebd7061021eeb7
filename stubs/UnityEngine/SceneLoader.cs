// Stand-in for Unity's scene and prefab loading: builds objects from the JSON scene/prefab data (engine stand-in, not the real engine).
// Format: { "name", "active", "components": { "TypeName": { "member": value } }, "children": [ ... ] }; a scene is an array of roots.
// Values: numbers, booleans, strings, enum names, [x,y(,z(,w))] for Vector2/Vector3/Color/Rect ("#RRGGBB(AA)" also for Color),
// arrays/lists, nested objects for plain classes and for assets such as AnimationClip/Sprite, "@path" references inside the
// scene (or inside the prefab: relative to its root, "@" = the root), and plain strings for asset fields = Resources paths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class SceneLoader
	{
		internal static string scenePath, sceneName;
		static readonly object NoValue = new object();
		static readonly JsonDocumentOptions jsonOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

		sealed class Ctx
		{
			public readonly List<GameObject> roots = new List<GameObject>();
			public bool prefab;
			public string source;
			public readonly List<Action> pending = new List<Action>();
		}

		internal static string DefaultScene {
			get { return Path.Combine(AppContext.BaseDirectory, "Assets", "Scene", "devildom.json"); }
		}

		// Builds every object, resolves references, then activates (Awake/OnEnable depth-first in document order).
		internal static void LoadScene(string path) {
			if (path == null) path = DefaultScene;
			if (!File.Exists(path) && !Path.IsPathRooted(path)) {
				string alt = Path.Combine(AppContext.BaseDirectory, path);
				if (File.Exists(alt)) path = alt;
			}
			if (!File.Exists(path)) throw new FileNotFoundException("scene file not found: " + path, path);
			scenePath = Path.GetFullPath(path);
			sceneName = Path.GetFileNameWithoutExtension(path);
			Ctx ctx = new Ctx { source = path };
			Engine.suspend++;
			try {
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), jsonOptions)) {
					JsonElement root = doc.RootElement;
					if (root.ValueKind == JsonValueKind.Array) {
						foreach (JsonElement e in root.EnumerateArray()) {
							GameObject g = Build(e, null, false, ctx);
							if (g != null) ctx.roots.Add(g);
						}
					} else {
						GameObject g = Build(root, null, false, ctx);
						if (g != null) ctx.roots.Add(g);
					}
				}
				foreach (Action a in ctx.pending) a();
			} finally {
				Engine.suspend--;
			}
			if (Engine.suspend > 0) return;
			foreach (GameObject g in ctx.roots) {
				if (!g._destroyed && g.activeInHierarchy) Engine.ActivateTree(g);
			}
		}

		internal static void Reload(string path) {
			Engine.Clear();
			LoadScene(path);
		}

		// A template: not in the scene, never awoken; Instantiate copies it.
		internal static GameObject LoadPrefab(string file, string defaultName) {
			Ctx ctx = new Ctx { prefab = true, source = file };
			Engine.suspend++;
			try {
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), jsonOptions)) {
					GameObject g = Build(doc.RootElement, null, true, ctx, defaultName);
					if (g == null) return null;
					ctx.roots.Add(g);
					foreach (Action a in ctx.pending) a();
					return g;
				}
			} catch (JsonException e) {
				Debug.LogError("prefab data " + file + ": " + e.Message);
				return null;
			} finally {
				Engine.suspend--;
			}
		}

		internal static bool LooksLikePrefab(string file) {
			try {
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), jsonOptions)) {
					JsonElement r = doc.RootElement;
					return r.ValueKind == JsonValueKind.Object && (r.TryGetProperty("components", out _) || r.TryGetProperty("children", out _));
				}
			} catch (JsonException) {
				return false;
			}
		}

		static GameObject Build(JsonElement e, Transform parent, bool asset, Ctx ctx, string defaultName = "GameObject") {
			if (e.ValueKind != JsonValueKind.Object) {
				Debug.LogError("scene data " + ctx.source + ": an object was expected, got " + e.ValueKind);
				return null;
			}
			JsonElement v;
			string name = e.TryGetProperty("name", out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultName;
			GameObject go = new GameObject(name, parent, asset);
			if (e.TryGetProperty("active", out v) && (v.ValueKind == JsonValueKind.False || v.ValueKind == JsonValueKind.True)) go._activeSelf = v.GetBoolean();
			if (e.TryGetProperty("tag", out v) && v.ValueKind == JsonValueKind.String) go.tag = v.GetString();
			if (e.TryGetProperty("components", out v) && v.ValueKind == JsonValueKind.Object) {
				foreach (JsonProperty p in v.EnumerateObject()) {
					string where = Host.PathOf(go._transform) + " " + p.Name;
					if (p.Name == "Transform" || p.Name == "RectTransform") {
						if (p.Value.ValueKind == JsonValueKind.Object) ApplyMembers(go._transform, p.Value, ctx, where);
						continue;
					}
					Type t = FindComponentType(p.Name);
					if (t == null) {
						Debug.LogError("scene data " + ctx.source + ": unknown component type '" + p.Name + "' on " + Host.PathOf(go._transform));
						continue;
					}
					Component c = null;
					foreach (Component x in go._components) if (x.GetType() == t) { c = x; break; }
					if (c == null) c = Engine.AddComponent(go, t, true);
					if (c != null && p.Value.ValueKind == JsonValueKind.Object) ApplyMembers(c, p.Value, ctx, where);
				}
			}
			if (e.TryGetProperty("children", out v) && v.ValueKind == JsonValueKind.Array) {
				foreach (JsonElement ch in v.EnumerateArray()) Build(ch, go._transform, false, ctx);
			}
			return go;
		}

		// ---------- types ----------

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		static bool scannedDir;

		internal static Type FindComponentType(string name) {
			Type t;
			if (typeCache.TryGetValue(name, out t)) return t;
			t = SearchType(name);
			if (t == null && !scannedDir) {
				scannedDir = true;
				foreach (string f in Directory.GetFiles(AppContext.BaseDirectory, "*.dll")) {
					string n = Path.GetFileNameWithoutExtension(f);
					if (n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit") || n == "netstandard" || n == "mscorlib") continue;
					try {
						AssemblyName an = AssemblyName.GetAssemblyName(f);
						if (AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == an.Name)) continue;
						Assembly.Load(an);
					} catch (Exception) {
					}
				}
				t = SearchType(name);
			}
			if (t != null) typeCache[name] = t;
			return t;
		}

		static Type SearchType(string name) {
			Type best = null;
			int bestRank = int.MaxValue;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				if (a.IsDynamic) continue;
				Type[] types;
				try {
					types = a.GetTypes();
				} catch (ReflectionTypeLoadException e) {
					types = e.Types.Where(x => x != null).ToArray();
				}
				foreach (Type t in types) {
					if (t.Name != name && t.FullName != name) continue;
					if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) continue;
					int rank = t.FullName == name ? 0 : (t.Namespace != null && t.Namespace.StartsWith("UnityEngine")) ? 1 : (t.Namespace == null || t.Namespace == "Devildom") ? 2 : 3;
					if (rank < bestRank) { best = t; bestRank = rank; }
				}
			}
			return best;
		}

		// ---------- members and values ----------

		static MemberInfo FindMember(Type type, string name) {
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
				FieldInfo f = t.GetField(name, Engine.AllInstance);
				if (f != null && !f.IsInitOnly && !f.IsLiteral) return f;
			}
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
				PropertyInfo p = t.GetProperty(name, Engine.AllInstance);
				if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) return p;
			}
			return null;
		}

		static void ApplyMembers(object target, JsonElement obj, Ctx ctx, string where) {
			foreach (JsonProperty p in obj.EnumerateObject()) {
				MemberInfo m = FindMember(target.GetType(), p.Name);
				if (m == null) {
					Debug.LogWarning("scene data " + ctx.source + ": " + target.GetType().Name + " has no member '" + p.Name + "' (" + where + ")");
					continue;
				}
				FieldInfo f = m as FieldInfo;
				PropertyInfo pi = m as PropertyInfo;
				Type mt = f != null ? f.FieldType : pi.PropertyType;
				Action<object> set = val => {
					try {
						if (f != null) f.SetValue(target, val);
						else pi.SetValue(target, val);
					} catch (Exception e) {
						Debug.LogError("scene data " + ctx.source + ": cannot set " + target.GetType().Name + "." + p.Name + " (" + where + "): " + (e.InnerException ?? e).Message);
					}
				};
				object v = Convert(p.Value, mt, ctx, set, where + "." + p.Name);
				if (!ReferenceEquals(v, NoValue)) set(v);
			}
		}

		static float F(JsonElement e) {
			if (e.ValueKind == JsonValueKind.Number) return (float)e.GetDouble();
			if (e.ValueKind == JsonValueKind.String) return float.Parse(e.GetString(), CultureInfo.InvariantCulture);
			return 0f;
		}

		static float[] Floats(JsonElement e, string[] names) {
			float[] r = new float[names.Length];
			if (e.ValueKind == JsonValueKind.Array) {
				int i = 0;
				foreach (JsonElement x in e.EnumerateArray()) {
					if (i < r.Length) r[i] = F(x);
					i++;
				}
				return r;
			}
			if (e.ValueKind == JsonValueKind.Object) {
				for (int i = 0; i < names.Length; i++) {
					JsonElement x;
					if (e.TryGetProperty(names[i], out x)) r[i] = F(x);
				}
			}
			return r;
		}

		// Converts a JSON value to type t. "@" references are resolved later through assignLater (NoValue is returned).
		static object Convert(JsonElement v, Type t, Ctx ctx, Action<object> assignLater, string where) {
			Type under = Nullable.GetUnderlyingType(t);
			if (under != null) {
				if (v.ValueKind == JsonValueKind.Null) return null;
				t = under;
			}
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			try {
				if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
				if (t == typeof(bool)) {
					if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) return v.GetBoolean();
					if (v.ValueKind == JsonValueKind.Number) return v.GetDouble() != 0;
					return bool.Parse(v.GetString());
				}
				if (t.IsEnum) {
					if (v.ValueKind == JsonValueKind.Number) return Enum.ToObject(t, v.GetInt64());
					return Enum.Parse(t, v.GetString(), true);
				}
				if (t.IsPrimitive || t == typeof(decimal)) {
					if (t == typeof(char)) { string s = v.GetString(); return s.Length > 0 ? s[0] : '\0'; }
					double d = v.ValueKind == JsonValueKind.Number ? v.GetDouble() : double.Parse(v.GetString(), CultureInfo.InvariantCulture);
					if (t != typeof(float) && t != typeof(double) && t != typeof(decimal)) d = Math.Round(d);
					return System.Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
				}
				if (t == typeof(Vector2)) { float[] a = Floats(v, new[] { "x", "y" }); return new Vector2(a[0], a[1]); }
				if (t == typeof(Vector3)) { float[] a = Floats(v, new[] { "x", "y", "z" }); return new Vector3(a[0], a[1], a[2]); }
				if (t == typeof(Rect)) { float[] a = Floats(v, new[] { "x", "y", "width", "height" }); return new Rect(a[0], a[1], a[2], a[3]); }
				if (t == typeof(Color)) {
					if (v.ValueKind == JsonValueKind.String) return ParseColor(v.GetString());
					float[] a = Floats(v, new[] { "r", "g", "b", "a" });
					bool hasA = v.ValueKind == JsonValueKind.Array ? v.GetArrayLength() > 3 : v.TryGetProperty("a", out _);
					return new Color(a[0], a[1], a[2], hasA ? a[3] : 1f);
				}
				bool isRefType = typeof(Object).IsAssignableFrom(t) || t.IsInterface || t == typeof(object);
				if (v.ValueKind == JsonValueKind.String && isRefType) {
					string s = v.GetString();
					if (s.StartsWith("@")) {
						ctx.pending.Add(() => assignLater(Resolve(s, t, ctx, where)));
						return NoValue;
					}
					if (typeof(Object).IsAssignableFrom(t)) return Resources.Load(s, t);
				}
				if (t.IsArray && t.GetArrayRank() == 1 && v.ValueKind == JsonValueKind.Array) {
					Type et = t.GetElementType();
					Array arr = Array.CreateInstance(et, v.GetArrayLength());
					int i = 0;
					foreach (JsonElement x in v.EnumerateArray()) {
						int idx = i++;
						object ev = Convert(x, et, ctx, val => arr.SetValue(val, idx), where + "[" + idx + "]");
						if (!ReferenceEquals(ev, NoValue)) arr.SetValue(ev, idx);
					}
					return arr;
				}
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && v.ValueKind == JsonValueKind.Array) {
					Type et = t.GetGenericArguments()[0];
					IList list = (IList)Activator.CreateInstance(t);
					int i = 0;
					foreach (JsonElement x in v.EnumerateArray()) {
						int idx = i++;
						list.Add(et.IsValueType ? Activator.CreateInstance(et) : null);
						object ev = Convert(x, et, ctx, val => list[idx] = val, where + "[" + idx + "]");
						if (!ReferenceEquals(ev, NoValue)) list[idx] = ev;
					}
					return list;
				}
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>) && t.GetGenericArguments()[0] == typeof(string) && v.ValueKind == JsonValueKind.Object) {
					Type et = t.GetGenericArguments()[1];
					IDictionary dict = (IDictionary)Activator.CreateInstance(t);
					foreach (JsonProperty p in v.EnumerateObject()) {
						string k = p.Name;
						object ev = Convert(p.Value, et, ctx, val => dict[k] = val, where + "." + k);
						if (!ReferenceEquals(ev, NoValue)) dict[k] = ev;
					}
					return dict;
				}
				if (v.ValueKind == JsonValueKind.Object && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject) && !t.IsAbstract && !t.IsInterface) {
					object o = Engine.NewPlain(t);
					ApplyMembers(o, v, ctx, where);
					return o;
				}
			} catch (Exception e) {
				Debug.LogError("scene data " + ctx.source + ": cannot read " + v.GetRawText() + " as " + t.Name + " (" + where + "): " + e.Message);
				return NoValue;
			}
			Debug.LogError("scene data " + ctx.source + ": cannot read " + v.GetRawText() + " as " + t.Name + " (" + where + ")");
			return NoValue;
		}

		static Color ParseColor(string s) {
			s = s.TrimStart('#');
			uint x = uint.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			if (s.Length <= 6) x = (x << 8) | 0xFF;
			return new Color(((x >> 24) & 0xFF) / 255f, ((x >> 16) & 0xFF) / 255f, ((x >> 8) & 0xFF) / 255f, (x & 0xFF) / 255f);
		}

		// "@A/B/C": a scene path from a root (or from the prefab root in prefab data). Missing objects are created blank (with a warning).
		static object Resolve(string s, Type t, Ctx ctx, string where) {
			string[] parts = s.Substring(1).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			Transform cur;
			int start;
			if (ctx.prefab) {
				cur = ctx.roots[0]._transform;
				start = 0;
			} else {
				if (parts.Length == 0) {
					Debug.LogWarning("scene data " + ctx.source + ": empty reference '" + s + "' (" + where + ")");
					return null;
				}
				cur = null;
				foreach (GameObject g in ctx.roots) if (g.name == parts[0] && !g._destroyed) { cur = g._transform; break; }
				if (cur == null) foreach (Transform r in Engine.roots) if (r._go.name == parts[0] && !r._destroyed) { cur = r; break; }
				if (cur == null) {
					Debug.LogWarning("scene data " + ctx.source + ": reference " + s + " not found, created blank (" + where + ")");
					GameObject created = new GameObject(parts[0]);
					ctx.roots.Add(created);
					cur = created._transform;
				}
				start = 1;
			}
			for (int i = start; i < parts.Length; i++) {
				Transform next = null;
				foreach (Transform ch in cur._children) if (!ch._destroyed && ch._go.name == parts[i]) { next = ch; break; }
				if (next == null) {
					Debug.LogWarning("scene data " + ctx.source + ": reference " + s + " not found, created blank (" + where + ")");
					next = Engine.CreateChild(cur, parts[i]);
				}
				cur = next;
			}
			GameObject go = cur._go;
			if (t == typeof(GameObject) || t == typeof(Object) || t == typeof(object)) return go;
			if (typeof(Transform).IsAssignableFrom(t) || t == typeof(Component)) return go._transform;
			Component c = go.FindComponent(t);
			if (c == null && Engine.CanCreate(t)) c = Engine.AddComponent(go, t, true);
			if (c == null) Debug.LogWarning("scene data " + ctx.source + ": no " + t.Name + " on " + s + " (" + where + ")");
			return c;
		}
	}
}
