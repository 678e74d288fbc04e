/*
 * Extension methods that give any target implementing the move, rotate and scale interfaces its
 * position, orientation and scale in one call, with one overload for a uniform float scale and one
 * for a per-axis vector.
 */
using UnityEngine;

namespace Math
{
    public static class TransformUtil
    {
        /// <summary>
        /// Sets transform's position, orientation and scale.
        /// </summary>
        public static void setTransform<T>(this T target, Vector2 pos, float orientation, float scale)
        where T : IMoveable, IRotatable, IScalableUniform
        {
            // Moves first, then sets orientation, then scale, each through its own interface call.
            target.moveTo(pos);
            target.setOrientation(orientation);
            target.setScaleUniform(scale);
        }

        /// <summary>
        /// Sets transform's position, orientation and scale.
        /// </summary>
        public static void setTransform<T>(this T target, Vector2 pos, float orientation, Vector2 scale)
        where T : IMoveable, IRotatable, IScalable
        {
            target.moveTo(pos);
            target.setOrientation(orientation);
            target.setScale(scale);
        }
    }
}
