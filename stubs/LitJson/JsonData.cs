// Stand-in for LitJson's JsonData: a read-only JSON value (System.Text.Json's JsonElement underneath).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace LitJson
{
	public class JsonData
	{
		readonly JsonElement element;

		// JSON null becomes a null JsonData, as in LitJson
		internal static JsonData From(JsonElement element) => element.ValueKind == JsonValueKind.Null ? null : new JsonData(element);

		JsonData(JsonElement element) { this.element = element; }

		public bool IsObject => element.ValueKind == JsonValueKind.Object;

		// a missing key throws KeyNotFoundException, as LitJson's dictionary does
		public JsonData this[string prop_name] => element.TryGetProperty(prop_name, out JsonElement value)
			? From(value)
			: throw new KeyNotFoundException("The given key '" + prop_name + "' was not present in the JsonData.");

		// an array's element, or (as LitJson) an object's value in the order written
		public JsonData this[int index] => IsObject ? From(element.EnumerateObject().ElementAt(index).Value) : From(element[index]);

		public int Count => IsObject ? element.EnumerateObject().Count() : element.GetArrayLength();

		// for FMUtil.JsonDataContainsKey
		public bool ContainsKey(string key) => element.TryGetProperty(key, out _);

		// numbers convert between kinds (3.0 reads as 3); other kinds throw
		public static explicit operator int(JsonData data) => data.element.TryGetInt32(out int value) ? value : (int)data.element.GetDouble();

		public static explicit operator string(JsonData data) => data.element.ValueKind == JsonValueKind.String
			? data.element.GetString()
			: throw new InvalidCastException("Instance of JsonData doesn't hold a string");

		// scalars give their plain value, objects and arrays their JSON
		public override string ToString() => element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
	}
}
