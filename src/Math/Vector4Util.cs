/*
 * Extension methods that write a Vector4 as "(x, y, z, w)" text and parse that same text back into
 * a Vector4.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Math
{
	public static class Vector4Util
	{

		public static string ToString(this Vector4 vect)
        {
            return ToString(vect, -1);
        }

		public static string ToString(this Vector4 vect, int precision)
        {
            // A negative precision uses each float's default ToString; otherwise an "F" format
            // fixes the decimals, e.g. precision 2 writes 1.5 as 1.50.
            if (precision < 0)
            {
                return "(" + vect.x.ToString() + ", " + vect.y.ToString() + ", " + vect.z.ToString() + ", " + vect.w.ToString() + ")";
            }
            else
            {
                string format = "F" + precision.ToString();

                return "(" + vect.x.ToString(format) + ", " + vect.y.ToString(format) + ", " + vect.z.ToString(format) + ", " + vect.w.ToString(format) + ")";
            }
        }

        public static Vector4 FromString(string data)
        {
            // Only the first part loses its opening parenthesis and only the last loses its
            // closing one; the y and z parts are parsed as they stand.
            string[] parts = Regex.Split(data, ", ");
            string xString = parts[0];
            string yString = parts[1];
            string zString = parts[2];
            string wString = parts[3];

            xString = xString.Substring(1);
            wString = wString.Substring(0, wString.Length - 1);

            // The invariant culture means a dot is read as the decimal separator.
            return new Vector4(float.Parse(xString, CultureInfo.InvariantCulture), float.Parse(yString, CultureInfo.InvariantCulture), float.Parse(zString, CultureInfo.InvariantCulture), float.Parse(wString, CultureInfo.InvariantCulture));
        }

        public static Vector4 Parse(string data)
        {
            return FromString(data);
        }
	}
}
