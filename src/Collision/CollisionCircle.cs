/*
 * Models a circle collision shape with centre pos_ and radius r_ that takes part in double
 * dispatch. collidesWith and getOverlap hand over to the other shape's circle-specific method.
 * This class's own per-type methods call CollisionAlgorithms with the circle as lhs. It also
 * supplies loading parameters for position and radius, and scaling that rescales r_ against the
 * stored scale_.
 */
using System.Collections.Generic;
using Loading;
using Math;
using UnityEngine;

namespace Collision
{
    public class CollisionCircle : CollisionShape
    {
        public static readonly CollisionCircle DUMMY_CIRCLE = new CollisionCircle(Vector2Util.ZERO, 0.0f);

        private CollisionCircle() : base(Vector2Util.ZERO, 0.0f)
        {
        }

        public CollisionCircle(Vector2 pos, float r) : base(pos, r)
        {
        }

        public CollisionCircle(CollisionCircle o) : base(o)
        {
        }

        /// <summary>
        /// Lists the loadable fields with their default values and the static setters that write
        /// them into a target circle.
        /// </summary>
        static List<Loadable> GetLoadableParams()
        {
            var retList = new List<Loadable>();
            retList.Add(LoadableVector2.CreateInstance("Position", Vector2Util.ZERO, SetPos));
            retList.Add(LoadableFloat.CreateInstance("Radius", 0.0f, SetRadius));
            return retList;
        }

        private static void SetPos(object target, Vector2 pos)
        {
            (target as CollisionCircle).pos_ = pos;
        }

        private static void SetRadius(object target, float r)
        {
            (target as CollisionCircle).r_ = r;
        }

        /// <summary>
        /// Resets scale_ to 1 and orientation_ to 0 along with position and radius, so later
        /// setScaleUniform calls measure from this radius.
        /// </summary>
        public void reset(Vector2 pos, float r)
        {
            pos_ = pos;
            r_ = r;
            scale_ = 1.0f;
            orientation_ = 0.0f;
        }

        /// <summary>
        /// Turns the circle into a zero-radius one at pos.
        /// </summary>
        public void reset(Vector2 pos)
        {
            pos_ = pos;
            r_ = 0.0f;
            scale_ = 1.0f;
            orientation_ = 0.0f;
        }

        public void setRadius(float radius)
        {
            r_ = radius;
        }

        /// <summary>
        /// The span on an axis is the centre's projection widened by r_ each way.
        /// </summary>
        internal override Vector2 getSpan(Vector2 axis)
        {
            var proj = pos_.x * axis.x + pos_.y * axis.y;
            return new Vector2(proj - r_, proj + r_);
        }

        /// <summary>
        /// First runs a cheap test: discs of radii r_ and o.r_ around both centres must overlap
        /// strictly, compared by squared distance. Only then does o run its own exact test against
        /// this circle.
        /// </summary>
        public override bool collidesWith(CollisionShape o)
        {
            var sRadius = r_ + o.r_;
            var sPosX = pos_.x - o.pos_.x;
            var sPosY = pos_.y - o.pos_.y;
            return (sPosX * sPosX + sPosY * sPosY) < (sRadius * sRadius) && o.collidesWithCircle(this);
        }

        /// <summary>
        /// Returns true without a test of its own. When reached from collidesWith, the radius test
        /// there has already settled the circle case.
        /// </summary>
        internal override bool collidesWithCircle(CollisionCircle o)
        {
            return true;
        }

        internal override bool collidesWithPoly(CollisionPoly o)
        {
            return CollisionAlgorithms.CheckCirclePoly(this, o);
        }

        internal override bool collidesWithRay(CollisionRay o)
        {
            return CollisionAlgorithms.CheckCircleRay(this, o);
        }

        internal override bool collidesWithTriangle(CollisionTriangle o)
        {
            return CollisionAlgorithms.CheckCircleTriangle(this, o);
        }

        /// <summary>
        /// Returns true without any geometric test of its own.
        /// </summary>
        internal override bool collidesWithPoint(CollisionPoint o)
        {
            return true;
        }

        /// <summary>
        /// Hands over to o's circle-specific method, so o's shape type picks the algorithm.
        /// </summary>
        public override float getOverlap(CollisionShape o, ref Vector2 outAxis)
        {
            return o.getOverlapWithCircle(this, ref outAxis);
        }

        internal override float getOverlapWithCircle(CollisionCircle o, ref Vector2 outAxis)
        {
            return CollisionAlgorithms.OverlapCircleCircle(this, o, ref outAxis);
        }

        internal override float getOverlapWithPoly(CollisionPoly o, ref Vector2 outAxis)
        {
            return CollisionAlgorithms.OverlapCirclePoly(this, o, ref outAxis);
        }

        internal override float getOverlapWithRay(CollisionRay o, ref Vector2 outAxis)
        {
            return CollisionAlgorithms.OverlapCircleRay(this, o, ref outAxis);
        }

        internal override float getOverlapWithTriangle(CollisionTriangle o, ref Vector2 outAxis)
        {
            return CollisionAlgorithms.OverlapCircleTriangle(this, o, ref outAxis);
        }

        internal override float getOverlapWithPoint(CollisionPoint o, ref Vector2 outAxis)
        {
            return CollisionAlgorithms.OverlapCirclePoint(this, o, ref outAxis);
        }

        /// <summary>
        /// Only orientation_ changes; the circle's outline and span do not depend on it.
        /// </summary>
        public override void rotateRad(float angle)
        {
            orientation_ += angle;
        }

        /// <summary>
        /// Rescales relative to the current scale, so scale_ must not be zero. Example: r_ 4 at
        /// scale_ 2, set to 3, becomes 4 / 2 * 3 = 6.
        /// </summary>
        public override void setScaleUniform(float scale)
        {
            r_ = (r_ / scale_) * scale;
            scale_ = scale;
        }

        public override void moveTo(Vector2 pos)
        {
            pos_ = pos;
        }

        public override AABBox getBounds()
        {
            return new AABBox(pos_.x - r_, pos_.x + r_, pos_.y - r_, pos_.y + r_);
        }

        /// <summary>
        /// Computes π / 2 times r_ to the fourth power; r_ 2 gives 8π ≈ 25.1.
        /// </summary>
        public override float computeMomentOfInertia()
        {
            return Mathf.PI / 2.0f * MathUtil.Square(r_ * r_);
        }

        public override object Clone()
        {
            return new CollisionCircle(this);
        }

        public override List<Vector2> getRelativeOutlinePoints()
        {
            // A radius below 8 gives 16 points; otherwise the count is twice the truncated radius
            // plus one, so r_ 10.7 gives 21.
            int numPoints = (r_ < 8) ? 16 : ((int)r_ * 2 + 1);
            var relativeOutlinePoints = new List<Vector2>();
            for (int i = 0; i < numPoints; ++i)
            {
                // Builds each point from the step angle 360 / numPoints times i and the radius.
                var point = Vector2Util.Create(360.0f / numPoints * i, r_);
                relativeOutlinePoints.Add(point);
            }

            return relativeOutlinePoints;
        }
    }
}
