// Stand-in for the JSONObject script: one parsed JSON value (objects keep their keys and values in order
// in keys/list). Parsing and writing are handed on to System.Text.Json; text that is not JSON gives a
// NULL object.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
	public enum Type
	{
		NULL,
		STRING,
		NUMBER,
		OBJECT,
		ARRAY,
		BOOL
	}

	public Type type = Type.NULL;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public string str;
	public double n;
	public bool b;
	private string text = "null";

	public JSONObject(string json)
	{
		try
		{
			using (JsonDocument document = JsonDocument.Parse(json ?? string.Empty))
			{
				Read(document.RootElement);
			}
		}
		catch (JsonException)
		{
		}
	}

	private JSONObject(JsonElement element)
	{
		Read(element);
	}

	private void Read(JsonElement element)
	{
		text = element.GetRawText();
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				foreach (JsonProperty property in element.EnumerateObject())
				{
					keys.Add(property.Name);
					list.Add(new JSONObject(property.Value));
				}
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				foreach (JsonElement item in element.EnumerateArray())
				{
					list.Add(new JSONObject(item));
				}
				break;
			case JsonValueKind.String:
				type = Type.STRING;
				str = element.GetString();
				break;
			case JsonValueKind.Number:
				type = Type.NUMBER;
				n = element.GetDouble();
				break;
			case JsonValueKind.True:
			case JsonValueKind.False:
				type = Type.BOOL;
				b = element.GetBoolean();
				break;
		}
	}

	public JSONObject this[string name]
	{
		get { return GetField(name); }
	}

	// null when the object has no such field.
	public JSONObject GetField(string name)
	{
		int index = keys.IndexOf(name);
		return index < 0 ? null : list[index];
	}

	public bool HasField(string name)
	{
		return keys.Contains(name);
	}

	// Strings as they are, other values as their JSON text.
	public Dictionary<string, string> ToDictionary()
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		for (int i = 0; i < keys.Count; i++)
		{
			result[keys[i]] = list[i].type == Type.STRING ? list[i].str : list[i].ToString();
		}
		return result;
	}

	// The value as JSON text.
	public override string ToString()
	{
		return text;
	}
}
