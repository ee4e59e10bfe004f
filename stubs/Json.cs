// Stand-ins for the JSONObject and MiniJSON plug-ins: the parsing and encoding are handed to
// System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    readonly List<string> keys = new List<string>();
    // An array's items, or an object's field values, in order.
    public List<JSONObject> list = new List<JSONObject>();
    public string str;

    public JSONObject(string str, int maxDepth, bool storeExcessLevels, bool strict) : this(JsonSerializer.Deserialize<JsonElement>(str)) { }

    JSONObject(JsonElement element)
    {
        if (element.ValueKind == JsonValueKind.String) str = element.GetString();
        if (element.ValueKind == JsonValueKind.Array)
            foreach (JsonElement item in element.EnumerateArray()) list.Add(new JSONObject(item));
        if (element.ValueKind == JsonValueKind.Object)
            foreach (JsonProperty field in element.EnumerateObject())
            {
                keys.Add(field.Name);
                list.Add(new JSONObject(field.Value));
            }
    }

    public JSONObject GetField(string name)
    {
        int i = keys.IndexOf(name);
        return i < 0 ? null : list[i];
    }
}

public static class MiniJSON
{
    public static string jsonEncode(object json) => JsonSerializer.Serialize(json);
}
