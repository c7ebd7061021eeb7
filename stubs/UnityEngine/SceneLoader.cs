// Stand-in for Unity's scene and prefab loading: builds objects from the JSON scene/prefab data (engine stand-in, not the real engine).
// Format: { "name", "active", "components": { "TypeName": { "member": value } }, "children": [ ... ] }; a scene is an array of roots.
// Values (what the data holds): numbers, booleans, strings, enum names, [r,g,b(,a)] for Color, arrays, nested objects for
// plain classes and for AnimationClip, and "@path" references (a full scene path) to components in the scene.
using System;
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
		static readonly object NoValue = new object();
		static readonly JsonDocumentOptions jsonOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

		sealed class Ctx
		{
			public readonly List<GameObject> roots = new List<GameObject>();
			public string source;
			public readonly List<Action> pending = new List<Action>();
		}

		internal static string DefaultScene {
			get { return Path.Combine(AppContext.BaseDirectory, "Assets", "Scene", "devildom.json"); }
		}

		// Builds every object, resolves references, then activates (Awake/OnEnable depth-first in document order).
		internal static void LoadScene(string path) {
			if (path == null) path = DefaultScene;
			if (!File.Exists(path)) throw new FileNotFoundException("scene file not found: " + path, path);
			Ctx ctx = new Ctx { source = path };
			Engine.suspend++;
			try {
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), jsonOptions)) {
					foreach (JsonElement e in doc.RootElement.EnumerateArray()) {
						GameObject g = Build(e, null, false, ctx);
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

		// A template: not in the scene, never awoken; Instantiate copies it.
		internal static GameObject LoadPrefab(string file) {
			Ctx ctx = new Ctx { source = file };
			Engine.suspend++;
			try {
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), jsonOptions)) {
					return Build(doc.RootElement, null, true, ctx);
				}
			} catch (JsonException e) {
				Debug.LogError("prefab data " + file + ": " + e.Message);
				return null;
			} finally {
				Engine.suspend--;
			}
		}

		static GameObject Build(JsonElement e, Transform parent, bool asset, Ctx ctx) {
			if (e.ValueKind != JsonValueKind.Object) {
				Debug.LogError("scene data " + ctx.source + ": an object was expected, got " + e.ValueKind);
				return null;
			}
			JsonElement v;
			string name = e.TryGetProperty("name", out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "GameObject";
			GameObject go = new GameObject(name, parent, asset);
			if (e.TryGetProperty("active", out v) && (v.ValueKind == JsonValueKind.False || v.ValueKind == JsonValueKind.True)) go._activeSelf = v.GetBoolean();
			if (e.TryGetProperty("components", out v) && v.ValueKind == JsonValueKind.Object) {
				foreach (JsonProperty p in v.EnumerateObject()) {
					string where = Host.PathOf(go._transform) + " " + p.Name;
					Type t = FindComponentType(p.Name);
					if (t == null) {
						Debug.LogError("scene data " + ctx.source + ": unknown component type '" + p.Name + "' on " + Host.PathOf(go._transform));
						continue;
					}
					Component c = Engine.AddComponent(go, t, true);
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

		// Converts a JSON value to type t. "@" references are resolved later through assignLater (NoValue is returned).
		static object Convert(JsonElement v, Type t, Ctx ctx, Action<object> assignLater, string where) {
			try {
				if (t == typeof(string)) return v.GetString();
				if (t == typeof(bool)) return v.GetBoolean();
				if (t.IsEnum) return Enum.Parse(t, v.GetString(), true);
				if (t.IsPrimitive) {
					double d = v.GetDouble();
					if (t != typeof(float) && t != typeof(double)) d = Math.Round(d);
					return System.Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
				}
				if (t == typeof(Color)) {
					float[] a = new float[] { 0f, 0f, 0f, 1f };
					int i = 0;
					foreach (JsonElement x in v.EnumerateArray()) if (i < 4) a[i++] = (float)x.GetDouble();
					return new Color(a[0], a[1], a[2], a[3]);
				}
				if (v.ValueKind == JsonValueKind.String && typeof(Component).IsAssignableFrom(t) && v.GetString().StartsWith("@")) {
					string s = v.GetString();
					ctx.pending.Add(() => assignLater(Resolve(s, t, ctx, where)));
					return NoValue;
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

		// "@A/B/C": a full scene path to an object of this scene; the component of type t on it (added if missing).
		// Missing objects are created blank (as Transform.Find does; a missing root with a warning).
		static object Resolve(string s, Type t, Ctx ctx, string where) {
			string[] parts = s.Substring(1).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) {
				Debug.LogWarning("scene data " + ctx.source + ": empty reference '" + s + "' (" + where + ")");
				return null;
			}
			Transform cur = null;
			foreach (GameObject g in ctx.roots) if (g.name == parts[0] && !g._destroyed) { cur = g._transform; break; }
			if (cur == null) {
				Debug.LogWarning("scene data " + ctx.source + ": reference " + s + " not found, created blank (" + where + ")");
				GameObject created = new GameObject(parts[0]);
				ctx.roots.Add(created);
				cur = created._transform;
			}
			GameObject go = cur.Find(string.Join("/", parts, 1, parts.Length - 1))._go;
			Component c = go.FindComponent(t);
			if (c == null && Engine.CanCreate(t)) c = Engine.AddComponent(go, t, true);
			if (c == null) Debug.LogWarning("scene data " + ctx.source + ": no " + t.Name + " on " + s + " (" + where + ")");
			return c;
		}
	}
}
