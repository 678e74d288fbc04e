/*
 * Extension methods for Vector2Int that write it as "(x, y)" text, parse that same form back, and
 * negate it.
 */
using UnityEngine;
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Math
{
    public static class Vector2IntUtil
    {
        public static void ToString(this Vector2Int vect, StringBuilder builder)
        {
            builder.Append("(");
            builder.Append(vect.x);
            builder.Append(", ");
            builder.Append(vect.y);
            builder.Append(")");
        }

        /// <summary>
        /// precision is ignored because integer components have no decimals, so the output matches
        /// the StringBuilder overload.
        /// </summary>
        public static string ToString(this Vector2Int vect, int precision)
        {
            return "(" + vect.x.ToString() + ", " + vect.y.ToString() + ")";
        }

        public static Vector2Int FromString(string data)
        {
            // Splitting on ", " expects exactly the "(x, y)" form, e.g. "(3, -4)" gives "(3" and
            // "-4)", and the Substring calls strip the parentheses before int.Parse.
            string[] parts = Regex.Split(data, ", ");
            string xString = parts[0];
            string yString = parts[1];

            xString = xString.Substring(1);
            yString = yString.Substring(0, yString.Length - 1);

            return new Vector2Int(int.Parse(xString), int.Parse(yString));
        }

        /// <summary>
        /// Returns a negated copy of this vector.<br/>
        /// (-x, -y).
        /// </summary>
        public static Vector2Int NegCopy(this Vector2Int vect)
        {
            return new Vector2Int(-vect.x, -vect.y);
        }
    }
}
