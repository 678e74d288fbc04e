/*
 * Stands for a child that is not there (a missing key or an index past the end). It compares
 * equal to null and reads as an empty value; assigning through it creates the child in its
 * parent: an object for a string key, an array for Add.
 */
using System.Text;

namespace Util
{
    public class JsonLazyCreator : JsonNode
    {
        public static JsonLazyCreator Create(JsonNode parent, string key = null)
        {
            JsonLazyCreator lazy = new JsonLazyCreator();
            lazy.parent_ = parent;
            lazy.key_ = key;
            return lazy;
        }

        private JsonLazyCreator() { }

        public override JsonNodeType tag { get { return JsonNodeType.None; } }
        public override Enumerator GetEnumerator() { return new Enumerator(); }

        private T setInParent<T>(T node) where T : JsonNode
        {
            if (parent_ != null)
            {
                if (key_ == null)
                    parent_.Add(node);
                else
                    parent_.Add(key_, node);
                parent_ = null;
            }
            return node;
        }

        public override JsonNode this[string key]
        {
            get { return Create(this, key); }
            set { setInParent(JsonObject.Create()).Add(key, value); }
        }

        public override void Add(string key, JsonNode item)
        {
            setInParent(JsonArray.Create()).Add(key, item);
        }

        public override bool Equals(object obj)
        {
            return obj == null || ReferenceEquals(this, obj);
        }
        public override int GetHashCode() { return 0; }

        internal override void writeToStringBuilder(StringBuilder stringBuilder, int startIndent, int indentIncrement, JsonTextMode mode)
        {
            stringBuilder.Append("null");
        }

        public override void free() { }

        private JsonNode parent_;
        private string key_;
    }
}
