/*
 * Holds one text value in the JSON node tree, taking instances from a shared pool instead of
 * constructing them directly. Create takes a node from Pool and sets its text, and free hands the
 * node back to that same Pool. Serialization writes the text quoted, and equality compares only
 * the text.
 */
using System.Text;

namespace Util
{
    public class JsonString : JsonNode
    {
        public static JsonString Create(string data)
        {
            var result = Pool.create();
            result.data_ = data;
            return result;
        }


        /// <summary>
        /// The constructor is private, so this factory is the only way new nodes are made; the pool
        /// is built once, when the class is first used.
        /// </summary>
        internal static Pool<JsonString> Pool = PoolMgr.CreatePool(()=>new JsonString(), 50, UtilConstants.Instance_.JSON_THREADSAFE);

        string data_;
        
        JsonString() { }
        public override JsonNodeType tag { get { return JsonNodeType.String; } }
        public override bool isString { get { return true; } }
        public override Enumerator GetEnumerator() { return new Enumerator(); }
        
        public override string value
        {
            get { return data_; }
            set
            { data_ = value; }
        }

        internal override void writeToStringBuilder(StringBuilder stringBuilder, int indent, int indentIncrement, JsonTextMode mode)
        {
            // Indent and mode are ignored because a string value is always written inline, as a
            // quote, the escaped text and a closing quote.
            stringBuilder.Append('\"').Append(Escape(data_)).Append('\"');
        }
        /// <summary>
        /// A node equals a plain string with the same text, so Equals("a") is true when data_ is
        /// "a".
        /// </summary>
        public override bool Equals(object obj)
        {
            if (base.Equals(obj))
                return true;
            string s = obj as string;
            if (s != null)
                return data_ == s;
            JsonString s2 = obj as JsonString;
            if (s2 != null)
                return data_ == s2.data_;
            return false;
        }
        public override int GetHashCode()
        {
            return data_.GetHashCode();
        }

        public override void free()
        {
            Pool.free(this);
        }
    }

    // End of JsonString
}
