// Stand-in for LitJson's LitJson.JsonMapper (library stand-in built on System.Text.Json, not the real LitJson).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace LitJson
{
	// Shared write settings (internal, so the game never sees it).
	internal static class JsonText
	{
		// Compact output; only what JSON requires is escaped (non-ASCII text stays readable).
		internal static readonly JsonWriterOptions WriterOptions = new JsonWriterOptions {
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			Indented = false
		};
	}

	public class JsonMapper
	{
		// Parses JSON text into a JsonData tree ("null" gives null).
		public static JsonData ToObject(string json) {
			using (JsonDocument doc = JsonDocument.Parse(json)) {
				return JsonData.FromElement(doc.RootElement);
			}
		}

		// Fills a new T (parameterless constructor) from JSON text, as the game's config classes need:
		// public fields by name (others skipped), arrays (also jagged), int, double (an integer literal too), string.
		public static T ToObject<T>(string json) {
			using (JsonDocument doc = JsonDocument.Parse(json)) {
				return (T)Convert(doc.RootElement, typeof(T));
			}
		}

		// Compact JSON text of a dictionary of strings (keys as text), as the game passes.
		public static string ToJson(object obj) {
			using (MemoryStream ms = new MemoryStream()) {
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, JsonText.WriterOptions)) {
					WriteValue(w, obj);
				}
				return Encoding.UTF8.GetString(ms.ToArray());
			}
		}

		// ---------------- reading ----------------

		static object Convert(JsonElement e, Type t) {
			if (t == typeof(string)) {
				if (e.ValueKind != JsonValueKind.String) throw Mismatch(e, t);
				return e.GetString();
			}
			if (t == typeof(int)) {
				int i;
				if (e.ValueKind != JsonValueKind.Number || !e.TryGetInt32(out i)) throw Mismatch(e, t);
				return i;
			}
			if (t == typeof(double)) {
				if (e.ValueKind != JsonValueKind.Number) throw Mismatch(e, t);
				return e.GetDouble();
			}
			if (t.IsArray) {
				if (e.ValueKind != JsonValueKind.Array) throw Mismatch(e, t);
				Type et = t.GetElementType();
				Array a = Array.CreateInstance(et, e.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in e.EnumerateArray()) a.SetValue(Convert(item, et), i++);
				return a;
			}
			if (!t.IsClass || e.ValueKind != JsonValueKind.Object) throw Mismatch(e, t);

			object obj = Activator.CreateInstance(t);
			foreach (JsonProperty p in e.EnumerateObject()) {
				FieldInfo f = t.GetField(p.Name, BindingFlags.Public | BindingFlags.Instance);
				// Members the class does not have are skipped.
				if (f != null) f.SetValue(obj, Convert(p.Value, f.FieldType));
			}
			return obj;
		}

		static Exception Mismatch(JsonElement e, Type t) {
			string text = e.GetRawText();
			if (text.Length > 60) text = text.Substring(0, 60) + "...";
			return new InvalidCastException("Can't assign JSON value " + text + " (" + e.ValueKind + ") to type " + t.FullName);
		}

		// ---------------- writing ----------------

		static void WriteValue(Utf8JsonWriter w, object obj) {
			if (obj is string) { w.WriteStringValue((string)obj); return; }
			IDictionary dict = obj as IDictionary;
			if (dict == null) throw new NotSupportedException("JsonMapper.ToJson stand-in writes dictionaries of strings only, not " + (obj == null ? "null" : obj.GetType().FullName));
			w.WriteStartObject();
			foreach (DictionaryEntry entry in dict) {
				w.WritePropertyName(System.Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
				WriteValue(w, entry.Value);
			}
			w.WriteEndObject();
		}
	}
}
