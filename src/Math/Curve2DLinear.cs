/*
 * A straight segment stored as start, length and unit direction: getValue moves t times the length
 * along that direction, and the tangent is that same direction for every t.
 */
using System;
using UnityEngine;
using Util;

namespace Math {
    /// <summary>
    /// Simple Linear 2D segment with a start point and end point.
    /// Direction will always be the exact same where ever you sample on the line
    /// </summary>
    public class Curve2DLinear : Curve2D {
        private float dist_;
        private Vector2 dir_;

        public Curve2DLinear(Vector2 start, Vector2 end) : base(start, end) {
            dist_ = Vector2Util.Dist(start, end);
            dir_ = Vector2Util.DirTo(start, end);
        }

        /// <summary>
        /// t is not clamped, so t = 2 lands one full length beyond end.
        /// </summary>
        public override Vector2 getValue(float t) {
            return start_ + dir_* (t * dist_);
        }

        /// <summary>
        /// Direction will always be the exact same where ever you sample on the curve
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override Vector2 getTangent(float t) {
            return dir_;
        }
    }
}
