/*
 * A circle as a closed curve around pos_ with radius r_: getValue and getTangent scale t to t *
 * 360 before passing it to Vector2Util.Create, and the tangent adds a further 90. start_ and end_
 * are the same point, offset by the radius along +X, so the base chord sum ends where it began.
 * move and moveTo keep start_, end_ and pos_ in step.
 */
using System;
using UnityEngine;
using Util;

namespace Math {
    /// <summary>
    /// 2D circle.
    /// </summary>
    public class Curve2DCircle : Curve2D {
        private Vector2 pos_;
        private float r_;

        public Curve2DCircle(Vector2 pos, float radius)
            : base(pos + Vector2Util.UNIT_X * radius, pos + Vector2Util.UNIT_X * radius)
        {
            pos_ = pos;
            r_ = radius;
        }

        public Vector2 getPosition() {
            return pos_;
        }

        public float getRadius() {
            return r_;
        }

        public void move(Vector2 dist) {
            start_ += dist;
            end_ += dist;
            pos_ += dist;
        }

        public void moveTo(Vector2 pos) {
            // Recomputed from the new centre and the stored radius, with end_ set to the same
            // point.
            start_ = pos + Vector2Util.UNIT_X * r_;
            end_ = start_;
            pos_ = pos;
        }

        /// <summary>
        /// Continous, goes clockwise.
        /// </summary>
        /// <param name="t">Time (0, 1), transformed through degrees.</param>
        /// <returns></returns>
        public override Vector2 getValue(float t) {
            return pos_ + Vector2Util.Create(t * 360f, r_);
        }

        /// <summary>
        /// Continuous, clockwise.
        /// </summary>
        /// <param name="t">Time (0, 1), transformed through degrees.</param>
        public override Vector2 getTangent(float t) {
            return Vector2Util.Create(t * 360f + 90f, 1f);
        }
    }
}
