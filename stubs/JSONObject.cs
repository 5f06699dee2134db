// Stands in for JSONObject (the Unity JSON helper): a parsed tree with list, Count and GetField, read with System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    public delegate void FieldNotFound(string name);

    public List<JSONObject> list = new List<JSONObject>();
    List<string> keys = new List<string>();
    string str;

    public JSONObject(string text) : this(JsonDocument.Parse(text).RootElement) { }

    JSONObject(JsonElement e)
    {
        if (e.ValueKind == JsonValueKind.Object)
            foreach (JsonProperty p in e.EnumerateObject()) { keys.Add(p.Name); list.Add(new JSONObject(p.Value)); }
        else if (e.ValueKind == JsonValueKind.Array)
            foreach (JsonElement v in e.EnumerateArray()) list.Add(new JSONObject(v));
        else
            str = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
    }

    public int Count => list.Count;

    // Sets field to the named field's text when this is an object holding it.
    public bool GetField(ref string field, string name, FieldNotFound fail)
    {
        int i = keys.IndexOf(name);
        if (i >= 0 && list[i].str != null) { field = list[i].str; return true; }
        fail?.Invoke(name);
        return false;
    }
}
