/*
 * JSON for the server's requests and replies. JsonDecode gives Dictionary<string, object>,
 * List<object>, string, long, double, bool or null (also null for text that is not JSON); JsonEncode
 * writes dictionaries, lists, strings, numbers, enums (as numbers), bools and dates.
 */
using System.Collections.Generic;
using System.Text.Json;

public class BJSON {

	public static object JsonDecode(string json) {
		try {
			using (JsonDocument document = JsonDocument.Parse(json ?? string.Empty)) {
				return ToObject(document.RootElement);
			}
		}
		catch (JsonException) {
			return null;
		}
	}

	public static string JsonEncode(object value) {
		return JsonSerializer.Serialize(value);
	}

	private static object ToObject(JsonElement element) {
		switch (element.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				foreach (JsonProperty property in element.EnumerateObject())
					dictionary[property.Name] = ToObject(property.Value);
				return dictionary;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in element.EnumerateArray())
					list.Add(ToObject(item));
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long number;
				return element.TryGetInt64(out number) ? (object)number : element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}
}
