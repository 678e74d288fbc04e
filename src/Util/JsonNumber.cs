/*
 * A number node of the JSON tree, written and read in the invariant culture. Instances come from
 * a pool through Create and go back with free.
 */
using System.Globalization;
using System.Text;

namespace Util
{
    /// <summary>
    /// Holds a double that Create takes from the pool and sets. value formats it with the
    /// round-trip format R in the invariant culture, so 0.1 reads back as "0.1". Equals matches
    /// another JsonNumber, or a boxed double, float or int, by numeric value.
    /// </summary>
    public class JsonNumber : JsonNode
    {
        public static JsonNumber Create(double data)
        {
            var node = Pool.create();
            node.data_ = data;
            return node;
        }

        internal static Pool<JsonNumber> Pool = PoolMgr.CreatePool(() => new JsonNumber(), 50, UtilConstants.Instance_.JSON_THREADSAFE);

        private JsonNumber() { }

        public override JsonNodeType tag { get { return JsonNodeType.Number; } }
        public override Enumerator GetEnumerator() { return new Enumerator(); }

        public override string value
        {
            get { return data_.ToString("R", CultureInfo.InvariantCulture); }
            set
            {
                double val;
                // Text that does not parse, such as "true" from asBool, leaves the number as it
                // was.
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out val))
                    data_ = val;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is JsonNumber)
                return data_ == ((JsonNumber)obj).data_;
            // A boxed long or decimal is not matched and compares false.
            if (obj is double || obj is float || obj is int)
                return data_ == System.Convert.ToDouble(obj);
            return false;
        }
        public override int GetHashCode() { return data_.GetHashCode(); }

        internal override void writeToStringBuilder(StringBuilder stringBuilder, int startIndent, int indentIncrement, JsonTextMode mode)
        {
            stringBuilder.Append(value);
        }

        public override void free()
        {
            Pool.free(this);
        }

        private double data_;
    }
}
