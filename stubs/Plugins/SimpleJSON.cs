// Stand-in for the SimpleJSON library: the members the game calls, with the parsing handed to System.Text.Json.
// A missing key or index gives an empty node (never null), whose string is null.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        protected readonly JsonNode node;

        protected JSONNode(JsonNode node) { this.node = node; }

        public static JSONNode Parse(string text)
        {
            try { return Wrap(JsonNode.Parse(text)) ?? new JSONNode(null); }
            catch (JsonException) { return null; }
        }

        private static JSONNode Wrap(JsonNode n) { return n is JsonArray ? new JSONArray((JsonArray)n) : new JSONNode(n); }

        public JSONNode this[string key]
        {
            get { return new JSONNode(node is JsonObject && ((JsonObject)node).ContainsKey(key) ? node[key] : null).Typed(); }
        }

        public JSONNode this[int index]
        {
            get { return new JSONNode(node is JsonArray && index >= 0 && index < ((JsonArray)node).Count ? node[index] : null).Typed(); }
        }

        private JSONNode Typed() { return node == null ? this : Wrap(node); }

        public JSONArray AsArray { get { return this as JSONArray; } }

        public string Value
        {
            get
            {
                if (node == null) return null;
                if (node is JsonValue && node.GetValueKind() == JsonValueKind.String) return node.GetValue<string>();
                return node.ToJsonString();
            }
        }

        public static implicit operator string(JSONNode n) { return n == null ? null : n.Value; }

        public string ToString(string prefix) { return node == null ? "null" : prefix + node.ToJsonString(new JsonSerializerOptions { WriteIndented = true }); }
    }

    public class JSONArray : JSONNode
    {
        public JSONArray(JsonArray array) : base(array) { }
        public int Count { get { return ((JsonArray)node).Count; } }
    }
}
