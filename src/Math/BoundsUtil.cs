/*
 * Adds a Bounds extension that compares center and extents against Vector3Util.ZERO.
 */
using UnityEngine;

namespace Math
{
    public static class BoundsUtil
    {
        public static bool IsZero(this Bounds bounds)
        {
            return bounds.center == Vector3Util.ZERO && bounds.extents == Vector3Util.ZERO;
        }
    }
}
