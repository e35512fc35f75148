// Stand-in for the JSONObject library: the small JSON object model the gallery code uses, written
// from its calls. Parsing is handed on to System.Text.Json; ToString writes JSON.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
	/// <summary>
	/// The library's Type enum also has a BAKED kind, which this stub lacks.
	/// </summary>
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public List<JSONObject> list = new List<JSONObject>();
	readonly List<string> keys = new List<string>();
	public string str;
	public float n;
	public bool b;

	public JSONObject(Type type)
	{
		this.type = type;
	}

	// Empty or invalid text gives a NULL object, which becomes an object when a field is added.
	public JSONObject(string json)
	{
		if (string.IsNullOrWhiteSpace(json)) return;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				Read(doc.RootElement);
		}
		catch (JsonException e)
		{
			UnityEngine.Debug.LogWarning("JSONObject: cannot parse: " + e.Message);
		}
	}

	void Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				foreach (JsonProperty p in e.EnumerateObject())
				{
					JSONObject child = new JSONObject(Type.NULL);
					child.Read(p.Value);
					keys.Add(p.Name);
					list.Add(child);
				}
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				foreach (JsonElement item in e.EnumerateArray())
				{
					JSONObject child = new JSONObject(Type.NULL);
					child.Read(item);
					list.Add(child);
				}
				break;
			case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
			case JsonValueKind.Number: type = Type.NUMBER; n = (float)e.GetDouble(); break;
			case JsonValueKind.True:
			case JsonValueKind.False: type = Type.BOOL; b = e.GetBoolean(); break;
			default: type = Type.NULL; break;
		}
	}

	public int Count
	{
		get { return list.Count; }
	}

	public JSONObject this[int index]
	{
		get { return list[index]; }
	}

	public void Add(JSONObject obj)
	{
		if (type == Type.NULL) type = Type.ARRAY;
		list.Add(obj);
	}

	public bool HasField(string name)
	{
		return type == Type.OBJECT && keys.Contains(name);
	}

	public JSONObject GetField(string name)
	{
		int i = type == Type.OBJECT ? keys.IndexOf(name) : -1;
		return i < 0 ? null : list[i];
	}

	public void AddField(string name, JSONObject obj)
	{
		if (type == Type.NULL) type = Type.OBJECT;
		keys.Add(name);
		list.Add(obj);
	}

	public void AddField(string name, string value)
	{
		AddField(name, new JSONObject(Type.STRING) { str = value });
	}

	// Replaces the field's value, or adds the field.
	public void SetField(string name, JSONObject obj)
	{
		int i = type == Type.OBJECT ? keys.IndexOf(name) : -1;
		if (i < 0) AddField(name, obj);
		else list[i] = obj;
	}

	public void SetField(string name, string value)
	{
		SetField(name, new JSONObject(Type.STRING) { str = value });
	}

	public void SetField(string name, float value)
	{
		SetField(name, new JSONObject(Type.NUMBER) { n = value });
	}

	public void SetField(string name, bool value)
	{
		SetField(name, new JSONObject(Type.BOOL) { b = value });
	}

	public override string ToString()
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(w);
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	void Write(Utf8JsonWriter w)
	{
		switch (type)
		{
			case Type.OBJECT:
				w.WriteStartObject();
				for (int i = 0; i < list.Count; i++)
				{
					w.WritePropertyName(keys[i]);
					list[i].Write(w);
				}
				w.WriteEndObject();
				break;
			case Type.ARRAY:
				w.WriteStartArray();
				foreach (JSONObject item in list) item.Write(w);
				w.WriteEndArray();
				break;
			case Type.STRING:
				if (str == null) w.WriteNullValue();
				else w.WriteStringValue(str);
				break;
			case Type.NUMBER: w.WriteNumberValue(n); break;
			case Type.BOOL: w.WriteBooleanValue(b); break;
			default: w.WriteNullValue(); break;
		}
	}
}
