// Stand-in for the JSONObject plug-in: a JSON value tree to read (GetField, HasField, n, str, list)
// and build (AddField, ToString). Parsing and writing are handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    private enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    private Type type = Type.NULL;
    // Array elements, or an object's field values (names in keys, same order).
    public List<JSONObject> list;
    private List<string> keys;
    // The text of a string value (null for other kinds).
    public string str;
    // A number value as float.
    public float n;
    private bool b;
    // A number as written, so ToString keeps its precision.
    private JValue number;

    public JSONObject()
    {
    }

    public JSONObject(string json)
    {
        JToken token;
        try
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json ?? "")))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                token = JToken.ReadFrom(reader);
            }
        }
        catch (JsonException e)
        {
            UnityEngine.Debug.LogWarning("JSONObject: cannot parse JSON: " + e.Message);
            return;
        }
        Set(token);
    }

    private JSONObject(JToken token)
    {
        Set(token);
    }

    private void Set(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                type = Type.OBJECT;
                list = new List<JSONObject>();
                keys = new List<string>();
                foreach (JProperty p in ((JObject)token).Properties())
                {
                    keys.Add(p.Name);
                    list.Add(new JSONObject(p.Value));
                }
                break;
            case JTokenType.Array:
                type = Type.ARRAY;
                list = new List<JSONObject>();
                foreach (JToken item in (JArray)token)
                    list.Add(new JSONObject(item));
                break;
            case JTokenType.Integer:
            case JTokenType.Float:
                type = Type.NUMBER;
                number = (JValue)token;
                n = System.Convert.ToSingle(number.Value, CultureInfo.InvariantCulture);
                break;
            case JTokenType.Boolean:
                type = Type.BOOL;
                b = (bool)token;
                break;
            case JTokenType.Null:
            case JTokenType.Undefined:
                type = Type.NULL;
                break;
            default:
                type = Type.STRING;
                str = (string)token;
                break;
        }
    }

    // The value of field name of an object, or null when there is none.
    public JSONObject GetField(string name)
    {
        if (type != Type.OBJECT)
            return null;
        int i = keys.IndexOf(name);
        return i < 0 ? null : list[i];
    }

    public bool HasField(string name)
    {
        return type == Type.OBJECT && keys.Contains(name);
    }

    // Adds a string field; a null value becomes an object.
    public void AddField(string name, string val)
    {
        if (type != Type.OBJECT)
        {
            type = Type.OBJECT;
            list = new List<JSONObject>();
            keys = new List<string>();
        }
        JSONObject value = new JSONObject();
        if (val != null)
        {
            value.type = Type.STRING;
            value.str = val;
        }
        keys.Add(name);
        list.Add(value);
    }

    // The value as compact JSON text (a string comes quoted and escaped).
    public override string ToString()
    {
        return ToToken().ToString(Formatting.None);
    }

    private JToken ToToken()
    {
        switch (type)
        {
            case Type.OBJECT:
                JObject o = new JObject();
                for (int i = 0; i < list.Count; i++)
                    o[keys[i]] = list[i].ToToken();
                return o;
            case Type.ARRAY:
                JArray a = new JArray();
                foreach (JSONObject item in list)
                    a.Add(item.ToToken());
                return a;
            case Type.NUMBER:
                return number != null ? new JValue(number) : new JValue(n);
            case Type.BOOL:
                return new JValue(b);
            case Type.STRING:
                return new JValue(str);
            default:
                return JValue.CreateNull();
        }
    }
}
