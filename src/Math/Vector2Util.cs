using UnityEngine;
using System;
using System.Text;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Math
{
	public static class Vector2Util
	{
        /// <summary>
		/// Creates a zero vector.<br/>
        /// {0, 0}.
		/// </summary>
		public static Vector2 ZERO
        {
            get
            {
                return new Vector2(0.0f, 0.0f);
            }
        }
		
        /// <summary>
		/// Creates a vector placed on the X unit axis.<br/>
        /// {1, 0}.
		/// </summary>
		public static Vector2 UNIT_X
        {
            get
            {
                return new Vector2(1.0f, 0.0f);
            }
        }
		
        /// <summary>
		/// Creates a vector placed on the Y unit axis.<br/>
        /// {0, 1}.
		/// </summary>
        public static Vector2 UNIT_Y
        {
            get
            {
                return new Vector2(0.0f, 1.0f);
            }
        }
		
        /// <summary>
		/// Creates a vector placed on the X unit axis.<br/>
        /// {-1, 0}.
		/// </summary>
        public static Vector2 NEG_UNIT_X
        {
            get
            {
                return new Vector2(-1.0f, 0.0f);
            }
        }

        /// <summary>
        /// Creates a vector placed on the Y unit axis.<br/>
        /// {0, -1}.
        /// </summary>
		public static Vector2 NEG_UNIT_Y
        {
            get
            {
                return new Vector2(0.0f, -1.0f);
            }
        }

        /// <summary>
        /// Creates a vector placed on the 11 unit axis.<br/>
        /// {1, 1}
        /// </summary>
		public static Vector2 ONE
        {
            get
            {
                return new Vector2(1.0f, 1.0f);
            }
        }

        /// <summary>
        /// Creates a vector placed on the 11 negative unit axis.<br/>
        /// {-1, -1}
        /// </summary>
		public static Vector2 NEG_ONE
        {
            get
            {
                return new Vector2(-1.0f, -1.0f);
            }
        }

        /// <summary>
        /// Creates a vector placed on the 11 unit axis, positive X while negative Y.<br/>
        /// {1, -1}
        /// </summary>
        public static Vector2 POS_X_NEG_Y
        {
            get
            {
                return new Vector2(1.0f, -1.0f);
            }
        }

        /// <summary>
        /// Creates a vector placed on the 11 unit axis, negative X while positive Y.<br/>
        /// {-1, 1}
        /// </summary>
        public static Vector2 NEG_X_POS_Y
        {
            get
            {
                return new Vector2(-1.0f, 1.0f);
            }
        }

        /// <summary>
		/// Creates a vector from a single number.<br/>
        /// number &lt;-- x &amp; y.
		/// </summary>
        public static Vector2 Create(float XandY)
        {
            return new Vector2(XandY, XandY);
        }

        /// <summary>
		/// Returns a new vector in the specified orientation in degrees and length.
		/// </summary>
        public static Vector2 Create(float angleDeg, float length)
        {
            float orientation = angleDeg * Mathf.Deg2Rad;
            return new Vector2(Mathf.Cos(orientation) * length, Mathf.Sin(orientation) * length);
        }

		/// <summary>
		/// Returns a copy of the vector rotated the given angle in radians.
		/// </summary>
		public static Vector2 RotateRadCopy(this Vector2 vect, float angleRad)
		{
            float cos = Mathf.Cos(angleRad);
            float sin = Mathf.Sin(angleRad);

            float x = vect.x; 
            
            vect.x = (x * cos) - (vect.y * sin);
            vect.y = (x * sin) + (vect.y * cos);

            return vect;
		}
		
		/// <summary>
		/// Returns a copy of the vector rotated the given angle in degrees.
		/// </summary>
		public static Vector2 RotateCopy(this Vector2 vect, float angleDeg)
		{
            float orientation = angleDeg * Mathf.Deg2Rad;
            float cos = Mathf.Cos(orientation);
            float sin = Mathf.Sin(orientation);

            float x = (vect.x * cos) - (vect.y * sin);
            float y = (vect.x * sin) + (vect.y * cos);

            vect.x = x;
            vect.y = y;

            return vect;
		}
		
		/// <summary>
		/// Returns the orientation angle of this vector in radians.
		/// </summary>
		public static float GetOrientationRad(this Vector2 vect)
		{
			return Mathf.Atan2(vect.y, vect.x);
		}
		
		/// <summary>
		/// Returns the orientation angle of this vector in degrees.
		/// </summary>
		public static float GetOrientation(this Vector2 vect)
		{
			return Mathf.Atan2(vect.y, vect.x) * Mathf.Rad2Deg;
		}

        /// <summary>
        /// Calculates the angle between two vectors in degrees.<br/>
        /// Source: https://forum.unity.com/threads/finding-the-angle-between-two-vectors.697731/#post-4712279
        /// </summary>
        public static float AngleBetween(this Vector2 from, Vector2 to)
        {
            return Vector2.Angle(from, to);
        }

        /// <summary>
        /// Calculates the signed angle between two vectors in degrees.<br/>
        /// Source: https://forum.unity.com/threads/finding-the-angle-between-two-vectors.697731/#post-4712279
        /// </summary>
        public static float SignedAngleBetween(this Vector2 from, Vector2 to)
        {
            return Vector2.SignedAngle(from, to);
        }

        /// <summary>
        /// Returns a copy of the vector with its components converted into absolutes.
        /// </summary>
        public static Vector2 AbsCopy(this Vector2 vect)
        {
            if (vect.x < 0)
            {
                vect.x = -vect.x;
            }

            if (vect.y < 0)
            {
                vect.y = -vect.y;
            }

            return vect;
        }
		
		/// <summary>
		/// Computes the perpendiculars of the vector, copies the original one.<br/>
        /// (-Y, X).
		/// </summary>
		public static Vector2 PerpCopy(this Vector2 vect)
		{
			return new Vector2(-vect.y, vect.x);
		}
		
		/// <summary>
		/// Distance between one vector and other.
		/// </summary>
		public static float Dist(this Vector2 v1, Vector2 v2)
		{
			float x = v2.x - v1.x;
			float y = v2.y - v1.y;

			return Mathf.Sqrt((x * x) + (y * y));
		}

		/// <summary>
		/// Squared distance between one vector and other.
		/// </summary>
		public static float DistSqrd(this Vector2 v1, Vector2 v2)
		{
			float x = v2.x - v1.x;
			float y = v2.y - v1.y;

			return (x * x) + (y * y);
		}

        /// <summary>
        /// Compute the dot product of two vectors
        /// </summary>
        public static float Dot(this Vector2 v1, Vector2 v2)
        {
            return (v1.x * v2.x) + (v1.y * v2.y);
        }

        /// <summary>
        /// Computes the cross product of two vectors, returns the Z value of the out vector.
        /// </summary>
        public static float Cross(this Vector2 v1, Vector2 v2)
        {
            return (v1.x * v2.y) - (v1.y * v2.x);
        }

		/// <summary>
		/// Floor operation copy, rounds the vector's components copies to the closest smaller integer.
		/// </summary>
		public static Vector2 FloorCopy(this Vector2 vect)
		{
			return new Vector2(Mathf.Floor(vect.x), Mathf.Floor(vect.y));
		}

		/// <summary>
		/// Ceil operation copy, rounds the vector's components copies to the closest bigger integer.
		/// </summary>
		public static Vector2 CeilCopy(this Vector2 vect)
		{
			return new Vector2(Mathf.Ceil(vect.x), Mathf.Ceil(vect.y));
		}

		/// <summary>
		/// Round operation copy, rounds the vector's components copies to the nearest integer.
		/// </summary>
		public static Vector2 RoundCopy(this Vector2 vect)
		{
			return new Vector2(Mathf.Round(vect.x), Mathf.Round(vect.y));
		}

        /// <summary>
		/// Floor operation, rounds the vector's components to the closest smaller integer.
		/// </summary>
		public static Vector2Int FloorToIntCopy(this Vector2 vect)
        {
            return new Vector2Int(MathUtil.FloorToInt(vect.x), MathUtil.FloorToInt(vect.y));
        }
		
		/// <summary>
		/// Ceil operation, rounds the vector's components to the closest bigger integer.
		/// </summary>
		public static Vector2Int CeilToIntCopy(this Vector2 vect)
        {
            return new Vector2Int(MathUtil.CeilToInt(vect.x), MathUtil.CeilToInt(vect.y));
        }
		
		/// <summary>
		/// Round operation, rounds the vector's components to the nearest integer.
		/// </summary>
		public static Vector2Int RoundToIntCopy(this Vector2 vect)
        {
            return new Vector2Int(MathUtil.RoundToInt(vect.x), MathUtil.RoundToInt(vect.y));
        }

        /// <summary>
        /// Returns the normalized vector from the originary one to the given one.<br/>
        /// from -&gt; to.
        /// </summary>
        public static Vector2 DirFrom(this Vector2 vect, Vector2 from)
        {
            Vector2 copy = vect - from;
            copy.Normalize();

            return copy;
        }

        /// <summary>
        /// Returns the normalized vector to the containing one starting from a given point.<br/>
        /// start -&gt; containing.
        /// </summary>
        public static Vector2 DirTo(this Vector2 vect, Vector2 to)
        {
            Vector2 copy = to - vect;
            copy.Normalize();

            return copy;
        }

        /// <summary>
        /// Returns the point in middle of both vectors.<br/>
        /// (o + this) / 2.0f.
        /// </summary>
        public static Vector2 MidPoint(this Vector2 vect, Vector2 o)
        {
            return (vect + o) / 2.0f;
        }

        /// <summary>
        /// Returns a copy of the vector normalized.
        /// </summary>
        public static Vector2 NormalizedCopy(this Vector2 vect)
        {
            vect.Normalize();

            return vect;
        }

        /// <summary>
        /// Checks if one of the vectors components are NaN
        /// </summary>
        public static bool HasNaN(this Vector2 vect)
        {
            return float.IsNaN(vect.x) || float.IsNaN(vect.y);
        }

        /// <summary>
        /// Checks if the vector is inline with a given line.
        /// </summary>
        public static bool InLine(this Vector2 vect, Vector2 first, Vector2 second)
        {  
            return Mathf.Abs((first - vect).Cross(second - vect)) < MathUtil.EPSILON;
        }

        /// <summary>
        /// Linearly interpolates between this vector and other one, given a quantity between then and unclamped.
        /// </summary>
        public static Vector2 Lerp(this Vector2 vect, Vector2 other, float ratio)
        {
            return vect + ((other - vect) * ratio);
        }

        /// <summary>
        /// Returns the same vector but in 3D space, where x and y stay and z becomes equal to 0.
        /// </summary>
        public static Vector3 ToXY0(this Vector2 vect)
        {
            return new Vector3(vect.x, vect.y, 0);
        }

        /// <summary>
        /// Returns the same vector but in 3D space, where x is equal to x and y equal to 0 and z becomes equal to y.
        /// </summary>
        public static Vector3 ToX0Y(this Vector2 vect)
        {
            return new Vector3(vect.x, 0, vect.y);
        }

        /// <summary>
        /// Returns the same vector but in 3D space, where x is equal to 0 and y becomes equal to x and z = y
        /// </summary>
        public static Vector3 To0XY(this Vector2 vect)
        {
            return new Vector3(0, vect.x, vect.y);
        }

        /// <summary>
        /// Returns the same vector but in 3D space, where y is equal to x and x becomes equal to y and z = 0.
        /// </summary>
        public static Vector3 ToYX0(this Vector2 vect)
        {
            return new Vector3(vect.y, vect.x, 0);
        }

        /// <summary>
        /// Returns the same vector but in 3D space, where x becomes equal to y, y equal to 0 and z equal to x.
        /// </summary>
        public static Vector3 ToY0X(this Vector2 vect)
        {
            return new Vector3(vect.y, 0, vect.x);
        }

        /// <summary>
        /// Returns the same vector but in 3D space, where x is equal to 0, y stays and z becomes equal to x.
        /// </summary>
        public static Vector3 To0YX(this Vector2 vect)
        {
            return new Vector3(0, vect.y, vect.x);
        }

        /// <summary>
        /// Returns the vector flattened on its Y axis.
        /// </summary>
        public static Vector2 ToX0(this Vector2 vect)
        {
            vect.y = 0;
            return vect;
        }

        /// <summary>
        /// Returns the vector flattened on its X axis.
        /// </summary>
        public static Vector2 To0Y(this Vector2 vect)
        {
            vect.x = 0;
            return vect;
        }

		public static string ToString(this Vector2 vect)
        {
            return ToString(vect, -1);
        }

        public static void ToString(this Vector2 vect, StringBuilder builder)
        {
            builder.Append(vect.x);
            builder.Append(", ");
            builder.Append(vect.y);
        }

		public static string ToString(this Vector2 vect, int precision)
        {
            if (precision < 0)
            {
                 return "(" + vect.x.ToString() + ", " + vect.y.ToString() + ")";
            }
            else
            {
                string format = "F" + precision.ToString();

                 return "(" + vect.x.ToString(format) + ", " + vect.y.ToString(format) + ")";
            }
        }

        /// <summary>
        /// Checks if all components are equal to zero, with epsilon.
        /// </summary>
        public static bool IsEqualZeroWithEpsilon(this Vector2 vect)
        {
            return MathUtil.IsEqualZeroWithEpsilon(vect.x) && MathUtil.IsEqualZeroWithEpsilon(vect.y);
        }

        /// <summary>
        /// Returns the intersection point given two directed lines.<br/>
        /// Source: https://en.wikipedia.org/wiki/Line%E2%80%93line_intersection
        /// </summary>
        /// <param name="start1">Directed lines 1 start.</param>
        /// <param name="dir1">Directed lines 1 normalized direction.</param>
        /// <param name="start2">Directed lines 2 start.</param>
        /// <param name="dir2">Directed lines 2 normalized direction.</param>
        /// <param name="intersection">Returns a valid point if the lines are not paralel.</param>
        /// <returns>False if the directed lines are paralel and output is invalid.</returns>
        public static bool GetIntersection(Vector2 start1, Vector2 dir1, Vector2 start2, Vector2 dir2, out Vector2 intersection)
        {
            float denominator = Vector2Util.Cross(start2 - start1, dir1);
            float divider = Vector2Util.Cross(dir1, dir2);

            if (MathUtil.IsEqualZeroWithEpsilon(divider))
            {
                intersection = Vector2Util.ZERO;
                return false;
            }

            float distanceToIntersection = denominator / divider;
            intersection = start2 + (distanceToIntersection * dir2);
            return true;
        }

        public static Vector2 FromString(string data)
        {
            string[] parts = Regex.Split(data, ", ");
            string xString = parts[0];
            string yString = parts[1];

            xString = xString.Substring(1);
            yString = yString.Substring(0, yString.Length - 1);

            return new Vector2(float.Parse(xString, CultureInfo.InvariantCulture), float.Parse(yString, CultureInfo.InvariantCulture));
        }

        public static Vector2 Parse(string data)
        {
            return FromString(data);
        }
	}
}
