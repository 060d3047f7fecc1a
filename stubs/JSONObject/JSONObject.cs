// Stand-in for the JSONObject library (JSONObject): a JSON tree that prints itself and parses through Newtonsoft.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Newtonsoft.Json.Linq;

/// <summary>
/// A JSON tree parsed through Newtonsoft.Json: each token is converted recursively, every number is
/// held as a float, and text that Newtonsoft rejects leaves a NULL node. Add and AddField switch
/// the node to an array or an object as needed, and keep keys and list index for index. Print
/// writes the tree back out, indenting two spaces a level when pretty.
/// </summary>
public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL, BAKED }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public float n;
    public bool b;

    public JSONObject() { }
    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.ARRAY || t == Type.OBJECT) list = new List<JSONObject>();
        if (t == Type.OBJECT) keys = new List<string>();
    }
    public JSONObject(bool value) { type = Type.BOOL; b = value; }
    public JSONObject(float value) { type = Type.NUMBER; n = value; }

    /// <summary>Parses a JSON text; a text that does not parse gives a NULL object.</summary>
    public JSONObject(string json)
    {
        JToken token;
        try { token = JToken.Parse(json); } catch (Newtonsoft.Json.JsonException) { return; }
        From(token);
    }

    void From(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                type = Type.OBJECT; list = new List<JSONObject>(); keys = new List<string>();
                foreach (var p in ((JObject)token).Properties()) { var c = new JSONObject(); c.From(p.Value); keys.Add(p.Name); list.Add(c); }
                break;
            case JTokenType.Array:
                type = Type.ARRAY; list = new List<JSONObject>();
                foreach (var v in (JArray)token) { var c = new JSONObject(); c.From(v); list.Add(c); }
                break;
            case JTokenType.Integer:
            case JTokenType.Float:
                type = Type.NUMBER; n = token.Value<float>();
                break;
            case JTokenType.Boolean:
                type = Type.BOOL; b = token.Value<bool>();
                break;
            case JTokenType.Null:
            case JTokenType.Undefined:
                type = Type.NULL;
                break;
            default:
                type = Type.STRING; str = token.ToString();
                break;
        }
    }

    public void Add(float value) => Add(new JSONObject(value));
    public void Add(JSONObject obj)
    {
        if (obj == null) return;
        if (type != Type.ARRAY) { type = Type.ARRAY; list = list ?? new List<JSONObject>(); keys = null; }
        list.Add(obj);
    }

    public void AddField(string name, bool value) => AddField(name, new JSONObject(value));
    public void AddField(string name, JSONObject obj)
    {
        if (obj == null) return;
        if (type != Type.OBJECT) { type = Type.OBJECT; list = list ?? new List<JSONObject>(); keys = new List<string>(); list.Clear(); }
        keys.Add(name); list.Add(obj);
    }

    /// <summary>The field's value, null when absent (or not an object).</summary>
    public JSONObject this[string name]
    {
        get
        {
            if (type != Type.OBJECT) return null;
            int k = keys.IndexOf(name);
            return k < 0 ? null : list[k];
        }
    }

    public string Print(bool pretty = false)
    {
        var sb = new StringBuilder();
        Write(sb, pretty, 0);
        return sb.ToString();
    }
    public override string ToString() => Print();

    void Write(StringBuilder sb, bool pretty, int depth)
    {
        switch (type)
        {
            case Type.NUMBER: sb.Append(n.ToString("R", CultureInfo.InvariantCulture)); break;
            case Type.BOOL: sb.Append(b ? "true" : "false"); break;
            case Type.STRING: case Type.BAKED: sb.Append(type == Type.BAKED ? str : JsonQuote(str)); break;
            case Type.OBJECT:
            case Type.ARRAY:
                bool obj = type == Type.OBJECT;
                sb.Append(obj ? '{' : '[');
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > 0) sb.Append(',');
                    if (pretty) sb.Append('\n').Append(' ', (depth + 1) * 2);
                    if (obj) sb.Append(JsonQuote(keys[k])).Append(pretty ? ": " : ":");
                    list[k].Write(sb, pretty, depth + 1);
                }
                if (pretty && list.Count > 0) sb.Append('\n').Append(' ', depth * 2);
                sb.Append(obj ? '}' : ']');
                break;
            default: sb.Append("null"); break;
        }
    }

    static string JsonQuote(string s) => Newtonsoft.Json.JsonConvert.ToString(s ?? "");
}
