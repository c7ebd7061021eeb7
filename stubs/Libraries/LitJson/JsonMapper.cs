// Stand-in for LitJson's LitJson.JsonMapper (library stand-in built on System.Text.Json, not the real LitJson).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace LitJson
{
	// Shared parse/write settings (internal, so the game never sees it).
	internal static class JsonText
	{
		// LitJson accepts comments; trailing commas are accepted too.
		internal static readonly JsonDocumentOptions ReadOptions = new JsonDocumentOptions {
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip,
			MaxDepth = 256
		};

		// Compact output; only what JSON requires is escaped (non-ASCII text stays readable).
		internal static readonly JsonWriterOptions WriterOptions = new JsonWriterOptions {
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			Indented = false
		};

		internal static JsonDocument Parse(string json) {
			if (json == null) throw new ArgumentNullException("json");
			return JsonDocument.Parse(json.TrimStart('\uFEFF'), ReadOptions);
		}
	}

	public class JsonMapper
	{
		// Parses JSON text into a JsonData tree ("null" gives null).
		public static JsonData ToObject(string json) {
			using (JsonDocument doc = JsonText.Parse(json)) {
				return JsonData.FromElement(doc.RootElement);
			}
		}

		// Fills a new T (parameterless constructor) from JSON text: public fields and writable properties by name,
		// arrays (also jagged), List<T>, Dictionary<string,T>, numbers, strings, booleans, enums, nested classes.
		// Numbers are converted to the field type; an integral double (1.0) is accepted for an integer field.
		public static T ToObject<T>(string json) {
			using (JsonDocument doc = JsonText.Parse(json)) {
				return (T)Convert(doc.RootElement, typeof(T));
			}
		}

		// Compact JSON text of an object: null, strings, numbers, booleans, enums (as numbers), JsonData,
		// dictionaries (keys as text), lists and arrays, and other objects by public fields and readable properties.
		public static string ToJson(object obj) {
			using (MemoryStream ms = new MemoryStream()) {
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, JsonText.WriterOptions)) {
					WriteValue(w, obj, 0);
				}
				return Encoding.UTF8.GetString(ms.ToArray());
			}
		}

		// ---------------- reading ----------------

		static object Convert(JsonElement e, Type t) {
			if (t == typeof(JsonData)) return JsonData.FromElement(e);

			Type under = Nullable.GetUnderlyingType(t);
			if (e.ValueKind == JsonValueKind.Null || e.ValueKind == JsonValueKind.Undefined) {
				if (!t.IsValueType || under != null) return null;
				return Activator.CreateInstance(t);
			}
			if (under != null) t = under;

			if (t == typeof(object)) return JsonData.FromElement(e);
			if (t == typeof(string)) {
				if (e.ValueKind == JsonValueKind.String) return e.GetString();
				if (e.ValueKind == JsonValueKind.Number) return e.GetRawText();
				if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) return e.GetBoolean().ToString();
				throw Mismatch(e, t);
			}
			if (t == typeof(bool)) {
				if (e.ValueKind == JsonValueKind.True) return true;
				if (e.ValueKind == JsonValueKind.False) return false;
				throw Mismatch(e, t);
			}
			if (t.IsEnum) {
				if (e.ValueKind == JsonValueKind.String) return Enum.Parse(t, e.GetString(), true);
				if (e.ValueKind == JsonValueKind.Number) return Enum.ToObject(t, ReadInteger(e, typeof(long)));
				throw Mismatch(e, t);
			}
			if (t == typeof(char)) {
				if (e.ValueKind == JsonValueKind.String && e.GetString().Length == 1) return e.GetString()[0];
				throw Mismatch(e, t);
			}
			if (IsNumber(t)) {
				if (e.ValueKind != JsonValueKind.Number) throw Mismatch(e, t);
				if (t == typeof(double)) return e.GetDouble();
				if (t == typeof(float)) return (float)e.GetDouble();
				if (t == typeof(decimal)) return e.GetDecimal();
				return ReadInteger(e, t);
			}
			if (t.IsArray) {
				if (e.ValueKind != JsonValueKind.Array) throw Mismatch(e, t);
				Type et = t.GetElementType();
				Array a = Array.CreateInstance(et, e.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in e.EnumerateArray()) a.SetValue(Convert(item, et), i++);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				if (e.ValueKind != JsonValueKind.Array) throw Mismatch(e, t);
				Type et = t.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item, et));
				return list;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) {
				if (e.ValueKind != JsonValueKind.Object) throw Mismatch(e, t);
				Type[] args = t.GetGenericArguments();
				IDictionary dict = (IDictionary)Activator.CreateInstance(t);
				foreach (JsonProperty p in e.EnumerateObject()) {
					object key = args[0] == typeof(string) ? p.Name : System.Convert.ChangeType(p.Name, args[0], CultureInfo.InvariantCulture);
					dict[key] = Convert(p.Value, args[1]);
				}
				return dict;
			}
			if (e.ValueKind != JsonValueKind.Object) throw Mismatch(e, t);

			object obj = Activator.CreateInstance(t, true);
			foreach (JsonProperty p in e.EnumerateObject()) {
				FieldInfo f = t.GetField(p.Name, BindingFlags.Public | BindingFlags.Instance);
				if (f != null && !f.IsInitOnly && !f.IsLiteral) {
					f.SetValue(obj, Convert(p.Value, f.FieldType));
					continue;
				}
				PropertyInfo pi = t.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance);
				if (pi != null && pi.CanWrite && pi.GetIndexParameters().Length == 0 && pi.GetSetMethod() != null) {
					pi.SetValue(obj, Convert(p.Value, pi.PropertyType));
				}
				// Members the class does not have are skipped.
			}
			return obj;
		}

		static bool IsNumber(Type t) {
			return t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte)
				|| t == typeof(sbyte) || t == typeof(uint) || t == typeof(ulong) || t == typeof(ushort)
				|| t == typeof(double) || t == typeof(float) || t == typeof(decimal);
		}

		// An integer field takes an integer literal or a double with an integral value (1.0).
		static object ReadInteger(JsonElement e, Type t) {
			decimal d;
			if (!e.TryGetDecimal(out d)) {
				double x = e.GetDouble();
				if (Math.Floor(x) != x) throw Mismatch(e, t);
				d = (decimal)x;
			}
			if (decimal.Truncate(d) != d) throw Mismatch(e, t);
			try {
				return System.Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
			} catch (OverflowException) {
				throw Mismatch(e, t);
			}
		}

		static Exception Mismatch(JsonElement e, Type t) {
			string text = e.GetRawText();
			if (text.Length > 60) text = text.Substring(0, 60) + "...";
			return new InvalidCastException("Can't assign JSON value " + text + " (" + e.ValueKind + ") to type " + t.FullName);
		}

		// ---------------- writing ----------------

		internal static void WriteValue(Utf8JsonWriter w, object obj, int depth) {
			if (depth > 100) throw new InvalidOperationException("Max allowed object depth reached while trying to export from type " + obj.GetType());
			if (obj == null) { w.WriteNullValue(); return; }
			JsonData jd = obj as JsonData;
			if (jd != null) { JsonData.Write(w, jd); return; }
			if (obj is string) { w.WriteStringValue((string)obj); return; }
			if (obj is bool) { w.WriteBooleanValue((bool)obj); return; }
			if (obj is char) { w.WriteStringValue(obj.ToString()); return; }
			if (obj is Enum) { w.WriteNumberValue(System.Convert.ToInt64(obj, CultureInfo.InvariantCulture)); return; }
			if (obj is double) { w.WriteNumberValue((double)obj); return; }
			if (obj is float) { w.WriteNumberValue((double)(float)obj); return; }
			if (obj is decimal) { w.WriteNumberValue((decimal)obj); return; }
			if (obj is ulong) { w.WriteNumberValue((ulong)obj); return; }
			if (obj is int || obj is long || obj is short || obj is byte || obj is sbyte || obj is uint || obj is ushort) {
				w.WriteNumberValue(System.Convert.ToInt64(obj, CultureInfo.InvariantCulture));
				return;
			}
			IDictionary dict = obj as IDictionary;
			if (dict != null) {
				w.WriteStartObject();
				foreach (DictionaryEntry entry in dict) {
					w.WritePropertyName(System.Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
					WriteValue(w, entry.Value, depth + 1);
				}
				w.WriteEndObject();
				return;
			}
			IEnumerable list = obj as IEnumerable;
			if (list != null) {
				w.WriteStartArray();
				foreach (object item in list) WriteValue(w, item, depth + 1);
				w.WriteEndArray();
				return;
			}
			Type t = obj.GetType();
			w.WriteStartObject();
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				w.WritePropertyName(f.Name);
				WriteValue(w, f.GetValue(obj), depth + 1);
			}
			foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
				if (!p.CanRead || p.GetIndexParameters().Length != 0) continue;
				w.WritePropertyName(p.Name);
				WriteValue(w, p.GetValue(obj), depth + 1);
			}
			w.WriteEndObject();
		}
	}
}
