// Stand-in for LitJson's LitJson.JsonWriter (library stand-in built on System.Text.Json's Utf8JsonWriter, not the real LitJson).
using System;
using System.IO;
using System.Text;
using System.Text.Json;

namespace LitJson
{
	// Streams compact JSON; ToString() gives the text written so far.
	public class JsonWriter
	{
		readonly MemoryStream stream = new MemoryStream();
		readonly Utf8JsonWriter writer;

		public JsonWriter() {
			writer = new Utf8JsonWriter(stream, JsonText.WriterOptions);
		}

		public void WriteArrayStart() { writer.WriteStartArray(); }
		public void WriteArrayEnd() { writer.WriteEndArray(); }
		public void WriteObjectStart() { writer.WriteStartObject(); }
		public void WriteObjectEnd() { writer.WriteEndObject(); }
		public void WritePropertyName(string name) { writer.WritePropertyName(name); }

		public void Write(string value) {
			if (value == null) writer.WriteNullValue();
			else writer.WriteStringValue(value);
		}
		public void Write(int value) { writer.WriteNumberValue(value); }

		public override string ToString() {
			writer.Flush();
			return Encoding.UTF8.GetString(stream.GetBuffer(), 0, (int)stream.Length);
		}
	}
}
