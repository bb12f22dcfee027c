// Stand-in for the old single-class MiniJSON (jsonDecode/jsonEncode on Hashtable and ArrayList), handing the work on
// to Newtonsoft.Json. Decoding gives Hashtable for objects, ArrayList for arrays, double for every number, string,
// bool or null, and null for text that is not JSON (as MiniJSON does). Encoding takes IDictionary, IList (arrays
// too), strings, chars, bools, numbers and null; any other value makes the whole result null, as in MiniJSON.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MiniJSON
{
    public static object jsonDecode(string json)
    {
        if (json == null) return null;
        try
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                return Convert(JToken.ReadFrom(reader));
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static object Convert(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                Hashtable table = new Hashtable();
                foreach (JProperty p in ((JObject)token).Properties()) table[p.Name] = Convert(p.Value);
                return table;
            case JTokenType.Array:
                ArrayList list = new ArrayList();
                foreach (JToken t in (JArray)token) list.Add(Convert(t));
                return list;
            case JTokenType.Integer:
            case JTokenType.Float:
                return System.Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
            case JTokenType.Boolean:
                return (bool)token;
            case JTokenType.Null:
            case JTokenType.Undefined:
                return null;
            default:
                return token.ToString();
        }
    }

    public static string jsonEncode(object json)
    {
        StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
        using (JsonTextWriter writer = new JsonTextWriter(text))
            return Write(writer, json) ? text.ToString() : null;
    }

    private static bool Write(JsonWriter writer, object value)
    {
        if (value == null) writer.WriteNull();
        else if (value is string || value is char) writer.WriteValue(value.ToString());
        else if (value is bool) writer.WriteValue((bool)value);
        else if (value is IDictionary)
        {
            writer.WriteStartObject();
            foreach (DictionaryEntry e in (IDictionary)value)
            {
                writer.WritePropertyName(e.Key.ToString());
                if (!Write(writer, e.Value)) return false;
            }
            writer.WriteEndObject();
        }
        else if (value is IList)
        {
            writer.WriteStartArray();
            foreach (object o in (IList)value)
                if (!Write(writer, o)) return false;
            writer.WriteEndArray();
        }
        else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint
                 || value is long || value is ulong || value is float || value is double || value is decimal)
            writer.WriteRawValue(System.Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
        else return false;
        return true;
    }
}
