// Replaces the SimpleJSON library the scripts use: a JSON tree with string and int indexers, written back as JSON.
// Parsing hands on to System.Text.Json. Only what the scripts call is here.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        // A key or index that is not there reads as an empty value.
        public virtual JSONNode this[string key] { get { return new JSONNode(); } }
        public virtual JSONNode this[int index] { get { return new JSONNode(); } }
        public virtual int Count { get { return 0; } }
        public virtual string Value { get { return ""; } }
        public int AsInt { get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? (int)v : 0; } }
        public bool AsBool { get { bool v; return bool.TryParse(Value, out v) ? v : AsInt != 0; } }

        public virtual void Add(string key, JSONNode item) { }
        public virtual void Add(JSONNode item) { }

        public static implicit operator string(JSONNode node) { return node == null ? null : node.Value; }
        public override string ToString() { return "null"; }
    }

    public class JSONClass : JSONNode
    {
        readonly List<KeyValuePair<string, JSONNode>> members = new List<KeyValuePair<string, JSONNode>>();
        /// <summary>
        /// JSONClass has no int indexer here, so reading an object by position gives an empty
        /// value, while SimpleJSON's JSONClass returns the member at that position.
        /// </summary>
        public override JSONNode this[string key] { get { return members.Where(m => m.Key == key).Select(m => m.Value).FirstOrDefault() ?? new JSONNode(); } }
        public override int Count { get { return members.Count; } }
        public override void Add(string key, JSONNode item)
        {
            members.RemoveAll(m => m.Key == key);
            members.Add(new KeyValuePair<string, JSONNode>(key, item));
        }
        public override string ToString()
        {
            return "{" + string.Join(",", members.Select(m => JsonSerializer.Serialize(m.Key) + ":" + m.Value.ToString())) + "}";
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();
        public override JSONNode this[int index] { get { return index >= 0 && index < items.Count ? items[index] : new JSONNode(); } }
        public override int Count { get { return items.Count; } }
        public override void Add(JSONNode item) { items.Add(item); }
        public override void Add(string key, JSONNode item) { items.Add(item); }
        public override string ToString() { return "[" + string.Join(",", items) + "]"; }
    }

    public class JSONData : JSONNode
    {
        readonly string value;
        readonly bool quoted;
        JSONData(string value, bool quoted) { this.value = value ?? ""; this.quoted = quoted; }
        public JSONData(string value) : this(value, true) { }
        public JSONData(int value) : this(value.ToString(CultureInfo.InvariantCulture), false) { }
        public JSONData(bool value) : this(value ? "true" : "false", false) { }
        public override string Value { get { return value; } }
        public override string ToString() { return quoted ? JsonSerializer.Serialize(value) : value; }

        internal static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass c = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject()) c.Add(p.Name, From(p.Value));
                    return c;
                case JsonValueKind.Array:
                    JSONArray a = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) a.Add(From(item));
                    return a;
                case JsonValueKind.String: return new JSONData(e.GetString(), true);
                case JsonValueKind.Null: return new JSONNode();
                default: return new JSONData(e.GetRawText(), false);
            }
        }
    }

    public static class JSON
    {
        // Empty text (a failed call's answer) parses to null.
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrEmpty(aJSON)) return null;
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
                return JSONData.From(doc.RootElement);
        }
    }
}
