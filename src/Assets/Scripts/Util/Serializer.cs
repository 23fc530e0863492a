/*
 * Converts objects to and from JSON with System.Text.Json, fields included.
 */
using System.Text.Json;

// 객체 <-> JSON 문자열 (public 필드 포함)
public static class Serializer
{
	static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

	public static string ObjectToStringSerialize(object obj)
	{
		// Uses the runtime type, so fields of derived classes are written too.
		return JsonSerializer.Serialize(obj, obj.GetType(), options);
	}

	public static T Deserialize<T>(string data)
	{
		return JsonSerializer.Deserialize<T>(data, options);
	}
}
