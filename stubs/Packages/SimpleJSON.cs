// Stand-in for the SimpleJSON library (JSON.Parse, JSONNode, JSONArray). Not that library: a small
// replacement that hands the parsing on to System.Text.Json. A missing key or index gives a node
// that reads as null (string) and 0 (AsInt), as the callers expect.
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        internal JsonElement? element;

        internal static JSONNode Wrap(JsonElement? element) =>
            element?.ValueKind == JsonValueKind.Array ? new JSONArray { element = element } : new JSONNode { element = element };

        public JSONNode this[string key] =>
            Wrap(element?.ValueKind == JsonValueKind.Object && element.Value.TryGetProperty(key, out JsonElement value) ? value : (JsonElement?)null);

        public JSONNode this[int index] =>
            Wrap(element?.ValueKind == JsonValueKind.Array && index >= 0 && index < element.Value.GetArrayLength() ? element.Value[index] : (JsonElement?)null);

        public int Count => element?.ValueKind switch
        {
            JsonValueKind.Array => element.Value.GetArrayLength(),
            JsonValueKind.Object => element.Value.EnumerateObject().Count(),
            _ => 0,
        };

        public string Value => element?.ValueKind switch
        {
            JsonValueKind.String => element.Value.GetString(),
            JsonValueKind.Number or JsonValueKind.True or JsonValueKind.False => element.Value.GetRawText(),
            _ => null,
        };

        public int AsInt => element?.ValueKind switch
        {
            JsonValueKind.Number => element.Value.TryGetInt32(out int i) ? i : (int)element.Value.GetDouble(),
            JsonValueKind.String => double.TryParse(element.Value.GetString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? (int)d : 0,
            JsonValueKind.True => 1,
            _ => 0,
        };

        public JSONArray AsArray => this as JSONArray;

        public static implicit operator string(JSONNode node) => node?.Value;

        public override string ToString() => element?.GetRawText() ?? "";
    }

    public class JSONArray : JSONNode { }

    public static class JSON
    {
        /// <summary>Parses a JSON text; null for an empty one.</summary>
        public static JSONNode Parse(string aJSON) =>
            string.IsNullOrWhiteSpace(aJSON) ? null : JSONNode.Wrap(JsonDocument.Parse(aJSON).RootElement.Clone());
    }
}
