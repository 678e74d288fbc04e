/*
 * The JSON null value. One shared instance stands for every null in the tree, so free does
 * nothing.
 */
using System.Text;

namespace Util
{
    public class JsonNull : JsonNode
    {
        public static readonly JsonNull Instance_ = new JsonNull();

        private JsonNull() { }

        public override JsonNodeType tag { get { return JsonNodeType.NullValue; } }
        public override Enumerator GetEnumerator() { return new Enumerator(); }
        public override string value { get { return "null"; } set { } }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj) || obj is JsonNull;
        }
        public override int GetHashCode() { return 0; }

        internal override void writeToStringBuilder(StringBuilder stringBuilder, int startIndent, int indentIncrement, JsonTextMode mode)
        {
            stringBuilder.Append("null");
        }

        public override void free() { }
    }
}
