/*
 * Base of the JSON node tree (arrays, objects, strings, numbers, bools, null). It holds the
 * parser, which reads text into pooled nodes either at once (Parse) or a slice per step
 * (IterativeParse), the writer entry point, and the conversions between nodes and plain values.
 * A missing key reads as a JsonLazyCreator, which compares equal to null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Util
{
    /// <summary>
    /// Every member has a neutral default (Count 0, indexers return null, Add and setters ignore
    /// input, value is ""), so each node type overrides only what it supports. Parse drives
    /// IterativeParse to its end and frees the Reference holder. The parser keeps a stack of open
    /// containers, a pending key and a token buffer. A scalar is added to the innermost container
    /// when a comma or closing bracket follows it. The equality operators treat JsonNull and
    /// JsonLazyCreator as null.
    /// </summary>
    public abstract class JsonNode : IFreeable
    {
        /** \brief Holds the enumerator over the children of a node (an array's list or an object's
         *  dictionary); no caller walks it yet, so it has no MoveNext or Current */
        public struct Enumerator
        {
            private List<JsonNode>.Enumerator array_;
            private Dictionary<string, JsonNode>.Enumerator object_;

            public Enumerator(List<JsonNode>.Enumerator arrayEnum)
            {
                array_ = arrayEnum;
                object_ = default(Dictionary<string, JsonNode>.Enumerator);
            }

            public Enumerator(Dictionary<string, JsonNode>.Enumerator objectEnum)
            {
                array_ = default(List<JsonNode>.Enumerator);
                object_ = objectEnum;
            }
        }

        public abstract JsonNodeType tag { get; }
        public virtual bool isArray { get { return false; } }
        public virtual bool isString { get { return false; } }
        public virtual bool isBoolean { get { return false; } }
        public virtual int Count { get { return 0; } }
        public virtual bool inline { get { return false; } set { } }

        /// <summary>
        /// Base indexers return null and drop writes; JsonObject overrides the string one to return
        /// a JsonLazyCreator for a missing key.
        /// </summary>
        public virtual JsonNode this[int index] { get { return null; } set { } }
        public virtual JsonNode this[string key] { get { return null; } set { } }

        public virtual IEnumerable<JsonNode> Children { get { yield break; } }

        public virtual void Add(string key, JsonNode item) { }
        /// <summary>
        /// Passes the key ""; on a JsonObject that stores the item under the empty key, so a second
        /// call replaces the first.
        /// </summary>
        public void Add(JsonNode item) { Add("", item); }

        public virtual JsonNode Remove(int index) { return null; }
        public virtual JsonNode Remove(JsonNode node) { return node; }

        public abstract Enumerator GetEnumerator();

        public virtual string value { get { return ""; } set { } }

        public virtual bool asBool
        {
            // bool.TryParse accepts true or false in any letter case; anything else reads as
            // false, so a JsonNumber whose value is "1" gives false.
            get { bool val; return bool.TryParse(value, out val) && val; }
            // Goes through the value setter, so the base setter drops it and JsonNumber's setter
            // fails to parse "true" and keeps its number.
            set { this.value = value ? "true" : "false"; }
        }

        public JsonArray asArray { get { return this as JsonArray; } }

        internal abstract void writeToStringBuilder(StringBuilder stringBuilder, int startIndent, int indentIncrement, JsonTextMode mode);

        public abstract void free();

        /** \brief Writes the node as compact JSON text */
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            writeToStringBuilder(sb, 0, 0, JsonTextMode.Compact);
            return sb.ToString();
        }

        #region Conversions

        public static implicit operator JsonNode(string s)
        {
            // A null string maps to the one shared JsonNull rather than a pooled string node.
            return s == null ? (JsonNode)JsonNull.Instance_ : JsonString.Create(s);
        }
        public static implicit operator string(JsonNode d)
        {
            // Only a null reference gives null: JsonNull gives the text "null" from its value
            // override, and a JsonLazyCreator gives "" from the base value.
            return (d == null) ? null : d.value;
        }
        public static implicit operator JsonNode(double n) { return JsonNumber.Create(n); }
        public static implicit operator JsonNode(float n) { return JsonNumber.Create(n); }
        public static implicit operator JsonNode(int n) { return JsonNumber.Create(n); }
        public static implicit operator JsonNode(bool b) { return JsonBool.Create(b); }

        /** \brief JsonNull and a missing key (JsonLazyCreator) both count as null */
        public static bool operator ==(JsonNode a, object b)
        {
            if (ReferenceEquals(a, b))
                return true;
            // Null-like on either side means a null reference, JsonNull or JsonLazyCreator, so
            // obj["missing"] == null is true for a JsonObject obj.
            bool aIsNull = ReferenceEquals(a, null) || a is JsonNull || a is JsonLazyCreator;
            bool bIsNull = ReferenceEquals(b, null) || b is JsonNull || b is JsonLazyCreator;
            if (aIsNull && bIsNull)
                return true;
            // Otherwise the left node's Equals decides: reference identity by default, or a
            // numeric comparison in JsonNumber, so a JsonNumber holding 2 equals 2.0.
            return !aIsNull && a.Equals(b);
        }
        public static bool operator !=(JsonNode a, object b)
        {
            return !(a == b);
        }
        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        public static string Escape(string text)
        {
            if (text == null)
                return "";
            StringBuilder sb = new StringBuilder(text.Length + 2);
            foreach (char c in text)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("X4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        #region Parsing

        /// <summary>
        /// Characters read between two steps of IterativeParse.
        /// </summary>
        public const int ITERATIVE_PARSE_STEP = 2048;

        public static JsonNode Parse(string text)
        {
            Reference<JsonNode> result = Reference<JsonNode>.Create();
            IEnumerator steps = IterativeParse(text, result);
            // Runs every step at once; the yields only matter when a caller drives IterativeParse
            // itself.
            while (steps.MoveNext()) { }
            JsonNode node = result.value_;
            // The holder is freed after its value is taken; the parsed node stays with the caller.
            result.free();
            return node;
        }

        /** \brief Parses text into result, reading ITERATIVE_PARSE_STEP characters per step */
        public static IEnumerator IterativeParse(string text, Reference<JsonNode> result)
        {
            // stack holds the open containers, innermost last; key is the pending member name;
            // token gathers the current scalar; quoted marks that it came from a string literal.
            List<JsonNode> stack = new List<JsonNode>();
            JsonNode root = null;
            string key = null;
            StringBuilder token = new StringBuilder();
            bool hasToken = false;
            bool quoted = false;
            int length = text == null ? 0 : text.Length;

            int nextStep = ITERATIVE_PARSE_STEP;

            for (int i = 0; i < length; ++i)
            {
                // The string loop also advances i, so a step can read more than
                // ITERATIVE_PARSE_STEP characters; a string ending at index 5000 gives a yield at
                // 5001 and the next at 7049 or later.
                if (i >= nextStep)
                {
                    nextStep = i + ITERATIVE_PARSE_STEP;
                    yield return null;
                }

                char c = text[i];
                switch (c)
                {
                    case '{':
                    case '[':
                        {
                            JsonNode container = (c == '{') ? (JsonNode)JsonObject.Create() : JsonArray.Create();
                            // A nested container is added to its parent under the pending key, or
                            // "" when none is pending; at top level only the first container
                            // becomes root.
                            if (stack.Count > 0)
                                stack[stack.Count - 1].Add(key ?? "", container);
                            else if (root == null)
                                root = container;
                            stack.Add(container);
                            key = null;
                            token.Length = 0; hasToken = false; quoted = false;
                            break;
                        }
                    case '}':
                    case ']':
                        if (stack.Count == 0)
                            throw new FormatException("JSON: too many closing brackets at " + i);
                        // The last value in a container has no comma after it, so it is added here
                        // before the container closes.
                        if (hasToken)
                            stack[stack.Count - 1].Add(key ?? "", ParseToken(token.ToString(), quoted));
                        stack.RemoveAt(stack.Count - 1);
                        key = null;
                        token.Length = 0; hasToken = false; quoted = false;
                        break;
                    case ':':
                        // Whatever token came before the colon becomes the key, quoted or not, so
                        // {a:1} has the key "a".
                        key = token.ToString();
                        token.Length = 0; hasToken = false; quoted = false;
                        break;
                    case ',':
                        if (hasToken && stack.Count > 0)
                            stack[stack.Count - 1].Add(key ?? "", ParseToken(token.ToString(), quoted));
                        key = null;
                        token.Length = 0; hasToken = false; quoted = false;
                        break;
                    case '"':
                        // Scans to the next unescaped quote; i stops on the closing quote and the
                        // outer loop's increment moves past it.
                        for (++i; i < length && text[i] != '"'; ++i)
                        {
                            if (text[i] != '\\')
                            {
                                token.Append(text[i]);
                                continue;
                            }
                            if (++i >= length)
                                break;
                            switch (text[i])
                            {
                                case 'n': token.Append('\n'); break;
                                case 'r': token.Append('\r'); break;
                                case 't': token.Append('\t'); break;
                                case 'b': token.Append('\b'); break;
                                case 'f': token.Append('\f'); break;
                                case 'u':
                                    // Reads the four hex digits after u, leaving i on the last
                                    // one; fewer than four characters left, or non-hex ones, throw
                                    // from Substring or int.Parse.
                                    token.Append((char)int.Parse(text.Substring(i + 1, 4), NumberStyles.HexNumber));
                                    i += 4;
                                    break;
                                // Any other escaped character, such as \", \\ or \/, is kept as it
                                // is.
                                default: token.Append(text[i]); break;
                            }
                        }
                        hasToken = true;
                        quoted = true;
                        break;
                    case ' ':
                    case '\t':
                    case '\r':
                    case '\n':
                    // Whitespace and a byte-order mark are skipped without ending a token, so
                    // unquoted 1 2 reads as 12.
                    case '\uFEFF':
                        break;
                    default:
                        token.Append(c);
                        hasToken = true;
                        break;
                }
            }

            if (stack.Count > 0)
                throw new FormatException("JSON: missing closing bracket");
            // Text that is only a scalar, like 42 or "abc", becomes the root; empty or null text
            // leaves root null.
            if (root == null && hasToken)
                root = ParseToken(token.ToString(), quoted);

            // result is set only at the end, so a caller stepping the parse must not read it until
            // MoveNext returns false.
            result.value_ = root;
        }

        private static JsonNode ParseToken(string token, bool quoted)
        {
            // A quoted token is always a string, so "true" in quotes stays text.
            if (quoted)
                return JsonString.Create(token);
            string lower = token.ToLowerInvariant();
            if (lower == "true" || lower == "false")
                return JsonBool.Create(lower == "true");
            if (lower == "null")
                return JsonNull.Instance_;
            double number;
            // Invariant culture with NumberStyles.Float, so 1e3 gives 1000 and a decimal comma
            // does not parse.
            if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return JsonNumber.Create(number);
            return JsonString.Create(token);
        }

        #endregion
    }
}
