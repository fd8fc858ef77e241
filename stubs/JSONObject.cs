// Stand-in for Boomlagoon.JSON.JSONObject (the Boomlagoon JSON asset), handing on to System.Text.Json:
// an ordered JSON object read and written with the members that DJ Jelly's scripts call.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Boomlagoon.JSON
{
    public class JSONObject
    {
        JsonObject values = new JsonObject();

        // Empty or bad text gives null, never an exception.
        public static JSONObject Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            try
            {
                JsonObject parsed = JsonNode.Parse(text) as JsonObject;
                if (parsed == null)
                {
                    return null;
                }
                return new JSONObject { values = parsed };
            }
            catch (JsonException)
            {
                return null;
            }
        }

        // A number; a boolean reads 1 or 0; a missing key 0.
        public double GetNumber(string key)
        {
            JsonNode node = values[key];
            if (node == null)
            {
                return 0;
            }
            switch (node.GetValueKind())
            {
                case JsonValueKind.Number:
                    return double.Parse(node.ToJsonString(), CultureInfo.InvariantCulture);
                case JsonValueKind.True:
                    return 1;
                default:
                    return 0;
            }
        }

        // Missing: false.
        public bool GetBoolean(string key)
        {
            JsonNode node = values[key];
            return node != null && node.GetValueKind() == JsonValueKind.True;
        }

        // Missing: empty string.
        public string GetString(string key)
        {
            JsonNode node = values[key];
            if (node == null)
            {
                return string.Empty;
            }
            if (node.GetValueKind() == JsonValueKind.String)
            {
                return node.GetValue<string>();
            }
            return node.ToJsonString();
        }

        public void Add(string key, int value)
        {
            values[key] = value;
        }

        public void Add(string key, bool value)
        {
            values[key] = value;
        }

        public void Add(string key, string value)
        {
            values[key] = value;
        }

        public void Clear()
        {
            values.Clear();
        }

        public override string ToString()
        {
            return values.ToJsonString();
        }
    }
}
