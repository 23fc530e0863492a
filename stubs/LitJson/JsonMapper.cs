// Stand-in for LitJson's JsonMapper: reads and writes JSON through System.Text.Json.
using System.Text.Json;

namespace LitJson
{
	public class JsonMapper
	{
		// public fields are mapped, as LitJson does for the packet classes
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		static readonly JsonDocumentOptions documentOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

		public static JsonData ToObject(string json)
		{
			using JsonDocument document = JsonDocument.Parse(json, documentOptions);
			return JsonData.From(document.RootElement.Clone());
		}

		public static T ToObject<T>(string json) => JsonSerializer.Deserialize<T>(json, options);

		// written as the object's own (runtime) type
		public static string ToJson(object obj) => JsonSerializer.Serialize(obj, options);
	}
}
