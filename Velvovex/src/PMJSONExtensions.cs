using System.Collections;
using System.Text.Json;

namespace Velvovex
{
	/// <summary>
	/// JSON as Hashtable and ArrayList: whole numbers read as int, other numbers as float.
	/// </summary>
	public static class PMJSONExtensions
	{
		public static Hashtable ObjectFromJson(string json)
		{
			using (JsonDocument document = JsonDocument.Parse(json))
				return (Hashtable)fromElement(document.RootElement);
		}

		public static string toJsonObject(Hashtable hash)
		{
			return JsonSerializer.Serialize(hash, new JsonSerializerOptions { WriteIndented = true });
		}

		static object fromElement(JsonElement element)
		{
			switch (element.ValueKind)
			{
			case JsonValueKind.Object:
				Hashtable hash = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
					hash[property.Name] = fromElement(property.Value);
				return hash;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
					list.Add(fromElement(item));
				return list;
			case JsonValueKind.Number:
				int number;
				if (element.TryGetInt32(out number))
					return number;
				return element.GetSingle();
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.True:
			case JsonValueKind.False:
				return element.GetBoolean();
			default:
				return null;
			}
		}
	}
}
