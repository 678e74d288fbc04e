using UnityEngine;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Math
{
	public static class Vector3Util
	{
        /// <summary>
		/// Creates a zero vector.<br/>
        /// {0, 0, 0}.
		/// </summary>
		public static Vector3 ZERO
        {
            get
            {
                return new Vector3(0.0f, 0.0f, 0.0f);
            }
        }
		
        /// <summary>
		/// Creates a vector placed on the X unit axis.<br/>
        /// {1, 0, 0}.
		/// </summary>
		public static Vector3 UNIT_X
        {
            get
            {
                return new Vector3(1.0f, 0.0f, 0.0f);
            }
        }
		
        /// <summary>
		/// Creates a vector placed on the Y unit axis.<br/>
        /// {0, 1, 0}.
		/// </summary>
		public static Vector3 UNIT_Y
        {
            get
            {
                return new Vector3(0.0f, 1.0f, 0.0f);
            }
        }
		
        /// <summary>
		/// Creates a vector placed on the Z unit axis.<br/>
        /// {0, 0, 1}.
		/// </summary>
		public static Vector3 UNIT_Z
        {
            get
            {
                return new Vector3(0.0f, 0.0f, 1.0f);
            }
        }
		
        /// <summary>
		/// Creates a vector placed on the X unit axis.<br/>
        /// {-1, 0, 0}.
		/// </summary>
		public static Vector3 NEG_UNIT_X
        {
            get
            {
                return new Vector3(-1.0f, 0.0f, 0.0f);
            }
        }

        /// <summary>
		/// Creates a vector placed on the Y unit axis.<br/>
        /// {0, -1, 0}.
		/// </summary>
		public static Vector3 NEG_UNIT_Y
        {
            get
            {
                return new Vector3(0.0f, -1.0f, 0.0f);
            }
        }
		
        /// <summary>
		/// Creates a vector placed on the Z unit axis.<br/>
        /// {0, 0, -1}.
		/// </summary>
		public static Vector3 NEG_UNIT_Z
        {
            get
            {
                return new Vector3(0, 0, -1);
            }
        }
		
        /// <summary>
		/// Creates a vector placed on the 111 unit axis.<br/>
        /// {1, 1, 1}.
		/// </summary>
		public static Vector3 ONE
        {
            get
            {
                return new Vector3(1.0f, 1.0f, 1.0f);
            }
        }

		/// <summary>
		/// Creates a vector from a single number.<br/>
        /// number &lt;-- x &amp; y &amp; z.
		/// </summary>
        public static Vector3 Create(float XandYandZ)
        {
            return new Vector3(XandYandZ, XandYandZ, XandYandZ);
        }

        /// <summary>
        /// Returns a copy of the vector with its components converted into absolutes.
        /// </summary>
        public static Vector3 AbsCopy(this Vector3 vect)
        {
            if (vect.x < 0)
            {
                vect.x = -vect.x;
            }

            if (vect.y < 0)
            {
                vect.y = -vect.y;
            }

            if (vect.z < 0)
            {
                vect.z = -vect.z;
            }

            return vect;
        }

        /// <summary>
        /// Distance squared between one vector and other.
        /// </summary>
        public static float DistSqrd(this Vector3 v1, Vector3 v2)
        {
            return (v2 - v1).sqrMagnitude;
        }

        /// <summary>
        /// Distance between one vector and other.
        /// </summary>
        public static float Dist(this Vector3 v1, Vector3 v2)
        {
            return (v2 - v1).magnitude;
        }

        /// <summary>
        /// Compute the dot product of two vectors
        /// </summary>
        public static float Dot(this Vector3 v1, Vector3 v2)
        {
            return (v1.x * v2.x) + (v1.y * v2.y) + (v1.z * v2.z);
        }

        /// <summary>
        /// Computes the cross product of two vectors.
        /// </summary>
        public static Vector3 Cross(this Vector3 v1, Vector3 v2)
        {
            return new Vector3((v1.y * v2.z) - (v2.y * v1.z), (v1.z * v2.x) - (v2.z * v1.x), (v1.x * v2.y) - (v2.x * v1.y));
        }

        /// <summary>
        /// Floor operation copy, rounds the vector's components copies to the closest smaller integer.
        /// </summary>
        public static Vector3 FloorCopy(this Vector3 vect)
        {
            return new Vector3(Mathf.Floor(vect.x), Mathf.Floor(vect.y), Mathf.Floor(vect.z));
        }

        /// <summary>
        /// Ceil operation copy, rounds the vector's components copies to the closest bigger integer.
        /// </summary>
        public static Vector3 CeilCopy(this Vector3 vect)
        {
            return new Vector3(Mathf.Ceil(vect.x), Mathf.Ceil(vect.y), Mathf.Ceil(vect.z));
        }

        /// <summary>
        /// Round operation copy, rounds the vector's components copies to the nearest integer.
        /// </summary>
        public static Vector3 RoundCopy(this Vector3 vect)
        {
            return new Vector3(Mathf.Round(vect.x), Mathf.Round(vect.y), Mathf.Round(vect.z));
        }

        /// <summary>
        /// Returns the vector in 2D space by converting the X and Y from a 3D vector into its 2D components.<br/>
        /// (x, y, z) -> (x, y), where z is ignored.
        /// </summary>
        public static Vector2 ToXY(this Vector3 vect)
        {
            return new Vector2(vect.x, vect.y);
        }

        /// <summary>
        /// Returns the vector in 2D space by converting the X and Z from a 3D vector into its 2D components.<br/>
        /// (x, y, z) -> (x, z), where y is ignored.
        /// </summary>
        public static Vector2 ToXZ(this Vector3 vect)
        {
            return new Vector2(vect.x, vect.z);
        }

        /// <summary>
        /// Returns the vector in 2D space by converting the Y and Z from a 3D vector into its 2D components.<br/>
        /// (x, y, z) -&gt; (y, z), where x is ignored.
        /// </summary>
        public static Vector2 ToYZ(this Vector3 vect)
        {
            return new Vector2(vect.y, vect.z);
        }

        /// <summary>
        /// Returns the vector in 2D space by converting the XY from a 3D vector into its 2D components.<br/>
        /// (x, y, z) -&gt; (y, x), where z is ignored.
        /// </summary>
        public static Vector2 ToYX(this Vector3 vect)
        {
            return new Vector2(vect.y, vect.x);
        }

        /// <summary>
        /// Returns the vector in 2D space by converting the X and Z from a 3D vector into its 2D components.<br/>
        /// (x, y, z) -&gt; (z, x), where y is ignored.
        /// </summary>
        public static Vector2 ToZX(this Vector3 vect)
        {
            return new Vector2(vect.z, vect.x);
        }

        /// <summary>
        /// Returns the vector in 2D space by converting the Y and Z from a 3D vector into its 2D components.<br/>
        /// (x, y, z) -&gt; (z, y), where x is ignored.
        /// </summary>
        public static Vector2 ToZY(this Vector3 vect)
        {
            return new Vector2(vect.z, vect.y);
        }

		public static string ToString(this Vector3 vect)
        {
            return ToString(vect, -1);
        }

		public static string ToString(this Vector3 vect, int precision)
        {
            if (precision < 0)
            {
                return "(" + vect.x.ToString() + ", " + vect.y.ToString() + ", " + vect.z.ToString() + ")";
            }
            else
            {
                string format = "F" + precision.ToString();

                return "(" + vect.x.ToString(format) + ", " + vect.y.ToString(format) + ", " + vect.z.ToString(format) + ")";
            }
        }

        public static Vector3 FromString(string data)
        {
            string[] parts = Regex.Split(data, ", ");
            string xString = parts[0];
            string yString = parts[1];
            string zString = parts[2];

            xString = xString.Substring(1);
            zString = zString.Substring(0, zString.Length - 1);

            return new Vector3(float.Parse(xString, CultureInfo.InvariantCulture), float.Parse(yString, CultureInfo.InvariantCulture), float.Parse(zString, CultureInfo.InvariantCulture));
        }

        public static Vector3 Parse(string data)
        {
            return FromString(data);
        }
	}
}
