/*
 * Object node of the JSON tree: children by key, written in the order they were added. Setting
 * an existing key replaces the old child. Reading a missing key gives a
 * JsonLazyCreator that adds the key once something is assigned through it. Instances come from a
 * pool; free frees the children too.
 */
using System.Collections.Generic;
using System.Text;

namespace Util
{
    /// <summary>
    /// Keeps children in a dictionary for lookup and a key list for order. Add appends to the list
    /// only for a new key, so both hold the same keys. The writer and Children walk the list, while
    /// GetEnumerator wraps the dictionary. free frees each child through the key list, then clears
    /// both and returns the node to its pool.
    /// </summary>
    public class JsonObject : JsonNode
    {
        public static JsonObject Create()
        {
            return Pool.create();
        }

        public override JsonNodeType tag { get { return JsonNodeType.Object; } }
        public override int Count { get { return dict_.Count; } }

        public override JsonNode this[string key]
        {
            get
            {
                JsonNode node;
                if (dict_.TryGetValue(key, out node))
                    return node;
                return JsonLazyCreator.Create(this, key);
            }
            set
            {
                Add(key, value);
            }
        }

        public override void Add(string key, JsonNode item)
        {
            // A null item is stored as the shared JsonNull, so the written output shows null.
            if (item == null)
                item = JsonNull.Instance_;
            if (key == null)
                key = "";
            // A replaced key keeps its first position: adding a=1, b=2, then a=3 writes
            // {"a":3,"b":2}.
            if (!dict_.ContainsKey(key))
                keys_.Add(key);
            dict_[key] = item;
        }

        public override Enumerator GetEnumerator() { return new Enumerator(dict_.GetEnumerator()); }

        public override IEnumerable<JsonNode> Children
        {
            get
            {
                foreach (string key in keys_)
                    yield return dict_[key];
            }
        }

        internal override void writeToStringBuilder(StringBuilder stringBuilder, int startIndent, int indentIncrement, JsonTextMode mode)
        {
            stringBuilder.Append('{');
            for (int idx = 0; idx < keys_.Count; ++idx)
            {
                if (idx > 0)
                    stringBuilder.Append(',');
                if (mode == JsonTextMode.Indent)
                {
                    stringBuilder.AppendLine();
                    // In indent mode each member goes on its own line after startIndent +
                    // indentIncrement spaces, e.g. 4 spaces for a member at depth 1 with an
                    // increment of 2.
                    stringBuilder.Append(' ', startIndent + indentIncrement);
                }
                stringBuilder.Append('\"').Append(Escape(keys_[idx])).Append('\"');
                stringBuilder.Append(mode == JsonTextMode.Indent ? ": " : ":");
                dict_[keys_[idx]].writeToStringBuilder(stringBuilder, startIndent + indentIncrement, indentIncrement, mode);
            }
            // An empty object is written as {} with no line break.
            if (mode == JsonTextMode.Indent && keys_.Count > 0)
            {
                stringBuilder.AppendLine();
                stringBuilder.Append(' ', startIndent);
            }
            stringBuilder.Append('}');
        }

        internal static Pool<JsonObject> Pool = PoolMgr.CreatePool(() => new JsonObject(), Json.POOL_SIZE, UtilConstants.Instance_.JSON_THREADSAFE);

        public override void free()
        {
            // Children are freed before the dictionary and key list are cleared, while they can
            // still be reached.
            foreach (string key in keys_)
                dict_[key].free();
            dict_.Clear();
            keys_.Clear();
            Pool.free(this);
        }

        private JsonObject() { }

        private Dictionary<string, JsonNode> dict_ = new Dictionary<string, JsonNode>();
        private List<string> keys_ = new List<string>();
    }
}
