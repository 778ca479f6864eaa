// Stand-in for the JSONObject library: an object of fields built with AddField, read with GetField, parsed from and printed to JSON text through System.Text.Json.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public class JSONObject
{
	static readonly JsonSerializerOptions printOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	JsonNode node;

	public JSONObject()
	{
		node = new JsonObject();
	}

	public JSONObject(string str)
	{
		node = string.IsNullOrEmpty(str) ? null : JsonNode.Parse(str);
	}

	JSONObject(JsonNode _node)
	{
		node = _node;
	}

	public void AddField(string name, string val) { AddNode(name, JsonValue.Create(val)); }
	public void AddField(string name, int val) { AddNode(name, JsonValue.Create(val)); }
	public void AddField(string name, float val) { AddNode(name, JsonValue.Create(val)); }
	public void AddField(string name, bool val) { AddNode(name, JsonValue.Create(val)); }
	public void AddField(string name, JSONObject obj) { AddNode(name, obj == null ? null : obj.node); }

	void AddNode(string name, JsonNode value)
	{
		if (node == null) node = new JsonObject();
		if (value != null && value.Parent != null) value = value.DeepClone();
		// A name already present throws here, as JsonObject.Add does with a duplicate key. The
		// JSONObject library itself keeps duplicate keys.
		node.AsObject().Add(name, value);
	}

	public JSONObject GetField(string name)
	{
		JsonObject obj = node as JsonObject;
		if (obj == null || !obj.ContainsKey(name) || obj[name] == null) return null;
		return new JSONObject(obj[name]);
	}

	public string print()
	{
		return node == null ? "null" : node.ToJsonString(printOptions);
	}

	public override string ToString()
	{
		return print();
	}
}
