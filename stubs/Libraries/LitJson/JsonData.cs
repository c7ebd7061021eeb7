// Stand-in for LitJson's LitJson.JsonData (library stand-in built on System.Text.Json, not the real LitJson).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace LitJson
{
	internal enum JsonKind { None, Object, Array, String, Integer, Double, Boolean }

	// A JSON value: object (ordered keys), array, string, number or boolean.
	// A JSON null inside an object or array is held as a C# null, as LitJson does.
	public class JsonData
	{
		internal JsonKind kind;
		internal List<KeyValuePair<string, JsonData>> members;   // Object, in insertion order
		internal Dictionary<string, int> index;                   // Object: key -> position in members
		internal List<JsonData> items;                            // Array
		internal string str;
		internal long num;                                        // Integer
		internal double dbl;
		internal bool boolean;

		public JsonData() {
		}

		internal JsonData(bool value) { kind = JsonKind.Boolean; boolean = value; }
		internal JsonData(long value) { kind = JsonKind.Integer; num = value; }
		internal JsonData(double value) { kind = JsonKind.Double; dbl = value; }
		internal JsonData(string value) { kind = JsonKind.String; str = value; }

		// ---- shape ----

		void EnsureObject() {
			if (kind == JsonKind.None) {
				kind = JsonKind.Object;
				members = new List<KeyValuePair<string, JsonData>>();
				index = new Dictionary<string, int>();
			}
			if (kind != JsonKind.Object)
				throw new InvalidOperationException("Instance of JsonData is not a dictionary");
		}

		void EnsureArray() {
			if (kind == JsonKind.None) {
				kind = JsonKind.Array;
				items = new List<JsonData>();
			}
			if (kind != JsonKind.Array)
				throw new InvalidOperationException("Instance of JsonData is not a list");
		}

		internal void AddMember(string key, JsonData value) {
			EnsureObject();
			int i;
			if (index.TryGetValue(key, out i)) {
				members[i] = new KeyValuePair<string, JsonData>(key, value);
			} else {
				index[key] = members.Count;
				members.Add(new KeyValuePair<string, JsonData>(key, value));
			}
		}

		internal void AddItem(JsonData value) {
			EnsureArray();
			items.Add(value);
		}

		// Number of members (object) or elements (array).
		public int Count {
			get {
				if (kind == JsonKind.Object) return members.Count;
				if (kind == JsonKind.Array) return items.Count;
				throw new InvalidOperationException("Instance of JsonData is not a collection");
			}
		}

		// Keys of an object, in insertion order.
		public ICollection<string> Keys {
			get {
				EnsureObject();
				List<string> keys = new List<string>(members.Count);
				foreach (KeyValuePair<string, JsonData> m in members) keys.Add(m.Key);
				return keys;
			}
		}

		// Member of an object. A missing key throws KeyNotFoundException; setting makes a blank JsonData an object.
		public JsonData this[string key] {
			get {
				EnsureObject();
				int i;
				if (!index.TryGetValue(key, out i))
					throw new KeyNotFoundException("The given key '" + key + "' was not present in the JsonData object.");
				return members[i].Value;
			}
			set {
				AddMember(key, value);
			}
		}

		// Element of an array.
		public JsonData this[int i] {
			get {
				EnsureArray();
				return items[i];
			}
		}

		// ---- conversions ----

		public static implicit operator JsonData(int data) { return new JsonData(data); }
		public static implicit operator JsonData(string data) { return new JsonData(data); }

		public static explicit operator bool(JsonData data) {
			if (data == null || data.kind != JsonKind.Boolean)
				throw new InvalidCastException("Instance of JsonData doesn't hold a boolean");
			return data.boolean;
		}

		// Accepts an integer in int range.
		public static explicit operator int(JsonData data) {
			if (data == null || data.kind != JsonKind.Integer || data.num < int.MinValue || data.num > int.MaxValue)
				throw new InvalidCastException("Instance of JsonData doesn't hold an int");
			return (int)data.num;
		}

		public static explicit operator string(JsonData data) {
			if (data == null) return null;
			if (data.kind != JsonKind.String)
				throw new InvalidCastException("Instance of JsonData doesn't hold a string");
			return data.str;
		}

		// ---- text ----

		// A scalar gives its plain value (a string without quotes, a number as its text, a boolean as True/False);
		// an object or array gives "JsonData object" / "JsonData array" as in LitJson (use ToJson for the text).
		public override string ToString() {
			switch (kind) {
				case JsonKind.String: return str;
				case JsonKind.Integer: return num.ToString(CultureInfo.InvariantCulture);
				case JsonKind.Double: return dbl.ToString("R", CultureInfo.InvariantCulture);
				case JsonKind.Boolean: return boolean.ToString();
				case JsonKind.Object: return "JsonData object";
				case JsonKind.Array: return "JsonData array";
			}
			return "Uninitialized JsonData";
		}

		// Compact JSON text.
		public string ToJson() {
			using (MemoryStream ms = new MemoryStream()) {
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, JsonText.WriterOptions)) {
					Write(w, this);
				}
				return Encoding.UTF8.GetString(ms.ToArray());
			}
		}

		internal static void Write(Utf8JsonWriter w, JsonData d) {
			if (d == null) {
				w.WriteNullValue();
				return;
			}
			switch (d.kind) {
				case JsonKind.String: w.WriteStringValue(d.str); break;
				case JsonKind.Integer: w.WriteNumberValue(d.num); break;
				case JsonKind.Double: w.WriteNumberValue(d.dbl); break;
				case JsonKind.Boolean: w.WriteBooleanValue(d.boolean); break;
				case JsonKind.Array:
					w.WriteStartArray();
					foreach (JsonData item in d.items) Write(w, item);
					w.WriteEndArray();
					break;
				case JsonKind.Object:
					w.WriteStartObject();
					foreach (KeyValuePair<string, JsonData> m in d.members) {
						w.WritePropertyName(m.Key);
						Write(w, m.Value);
					}
					w.WriteEndObject();
					break;
				default:
					// LitJson writes an uninitialized JsonData as an empty object.
					w.WriteStartObject();
					w.WriteEndObject();
					break;
			}
		}

		// Builds a JsonData tree from a parsed element. A JSON null gives a C# null.
		internal static JsonData FromElement(JsonElement e) {
			switch (e.ValueKind) {
				case JsonValueKind.Object: {
					JsonData d = new JsonData();
					d.EnsureObject();
					foreach (JsonProperty p in e.EnumerateObject()) d.AddMember(p.Name, FromElement(p.Value));
					return d;
				}
				case JsonValueKind.Array: {
					JsonData d = new JsonData();
					d.EnsureArray();
					foreach (JsonElement item in e.EnumerateArray()) d.items.Add(FromElement(item));
					return d;
				}
				case JsonValueKind.String: return new JsonData(e.GetString());
				case JsonValueKind.Number: {
					long l;
					if (e.TryGetInt64(out l)) return new JsonData(l);
					return new JsonData(e.GetDouble());
				}
				case JsonValueKind.True: return new JsonData(true);
				case JsonValueKind.False: return new JsonData(false);
			}
			return null;
		}
	}
}
