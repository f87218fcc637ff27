// Stand-in for the MiniJSON add-on (MiniJSON.Json): parses and writes JSON with the framework's System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		// Objects -> Dictionary<string,object>, arrays -> List<object>, integers -> long,
		// other numbers -> double, strings, bools, null. Bad input -> null.
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					return ToObject(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(ToObject(item));
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l)) return l;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		// Writes dictionaries, lists, strings, integers (long, int), doubles, bools and null; anything else as its string.
		public static string Serialize(object obj)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
				using (Utf8JsonWriter writer = new Utf8JsonWriter(ms, options))
				{
					Write(writer, obj);
				}
				return Encoding.UTF8.GetString(ms.ToArray());
			}
		}

		static void Write(Utf8JsonWriter w, object value)
		{
			if (value == null) { w.WriteNullValue(); return; }
			if (value is string) { w.WriteStringValue((string)value); return; }
			if (value is bool) { w.WriteBooleanValue((bool)value); return; }
			if (value is IDictionary)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					w.WritePropertyName(entry.Key.ToString());
					Write(w, entry.Value);
				}
				w.WriteEndObject();
				return;
			}
			if (value is IList)
			{
				w.WriteStartArray();
				foreach (object item in (IList)value) Write(w, item);
				w.WriteEndArray();
				return;
			}
			// A float, a decimal or a byte, short or other integer type falls to the last line and
			// is written as a quoted string, unlike MiniJSON, which writes these as numbers.
			if (value is double) { w.WriteNumberValue((double)value); return; }
			if (value is long || value is int) { w.WriteNumberValue(Convert.ToInt64(value)); return; }
			w.WriteStringValue(value.ToString());
		}
	}
}
