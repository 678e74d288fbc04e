/*
 * Models a straight segment as a collision shape. It stores the midpoint in pos_, the two
 * endpoints as offsets p1_ and p2_ from that midpoint, a unit direction dir_ and its normal axis_.
 * Collision tests first compare bounding circles of radius r_ (half the length). They then
 * double-dispatch into the other shape, which picks the matching pair routine in
 * CollisionAlgorithms. Overlap queries dispatch the same way. Rotating, scaling and moving keep
 * the cached direction, normal and span consistent with the endpoints.
 */
using System.Collections.Generic;
using Loading;
using UnityEngine;
using Vector2Util = Math.Vector2Util;

namespace Collision {
    
    public class CollisionRay : CollisionShape {

        /// <summary>
        /// Endpoints are offsets from pos_, not world points; a world endpoint is pos_ + p1_, as
        /// getBounds and getIntersectionOfCollidingRays compute it.
        /// </summary>
        internal Vector2 p1_;
        internal Vector2 p2_;
        /// <summary>
        /// Unit vector from p1_ toward p2_; axis_ is that vector turned by a quarter turn,
        /// (-dir_.y, dir_.x), so it is the segment's normal.
        /// </summary>
        internal Vector2 dir_;
        internal Vector2 axis_;
        /// <summary>
        /// Both components hold the projection of pos_ on axis_; every point of the segment
        /// projects to this same value on its own normal, so the interval has zero width.
        /// </summary>
        internal Vector2 span_;
        /// <summary>
        /// Full length of the segment at construction or reset; r_ holds half of it.
        /// </summary>
        internal float length_;

        private CollisionRay() : base(Vector2Util.ZERO, 0) { }

        /// <summary>
        /// Example: start (0,0), end (4,0) gives pos_ (2,0), p1_ (-2,0), p2_ (2,0), dir_ (1,0),
        /// length_ 4, r_ 2, axis_ (0,1) and span_ (0,0).
        /// </summary>
        public CollisionRay(Vector2 start, Vector2 end) {
            orientation_ = 0;
            pos_.x = (start.x + end.x) * .5f;
            pos_.y = (start.y + end.y) * .5f;
            p1_.x = start.x - pos_.x;
            p1_.y = start.y - pos_.y;
            p2_.x = end.x - pos_.x;
            p2_.y = end.y - pos_.y;
            dir_.x = p2_.x - p1_.x;
            dir_.y = p2_.y - p1_.y;
            length_ = dir_.magnitude;
            dir_.Normalize();
            r_ = length_ * .5f;
            axis_.x = -dir_.y;
            axis_.y = dir_.x;
            span_.x = pos_.x * axis_.x + pos_.y * axis_.y;
            span_.y = span_.x;
        }

        public CollisionRay(CollisionRay o) : base(o) {
            p1_ = o.p1_;
            p2_ = o.p2_;
            dir_ = o.dir_;
            axis_ = o.axis_;
            span_ = o.span_;
            length_ = o.length_;
        }

        /// <summary>
        /// Loading sets StartPos before EndPos: SetStart parks the absolute start in p1_, and
        /// SetEnd passes it to resetRay, which turns it into an offset. If EndPos were applied
        /// first, resetRay would use whatever p1_ held before.
        /// </summary>
        static List<Loadable> GetLoadableParams() {
            List<Loadable> res = new List<Loadable>();
            res.Add(LoadableVector2.CreateInstance("StartPos", Vector2Util.ZERO, SetStart));
            res.Add(LoadableVector2.CreateInstance("EndPos", Vector2Util.ZERO, SetEnd));
            return res;
        }

        static void SetStart(object target, Vector2 pos) {
            (target as CollisionRay).p1_ = pos;
        }
        static void SetEnd(object target, Vector2 pos) {
            (target as CollisionRay).resetRay((target as CollisionRay).p1_, pos);
        }

        /// <summary>
        /// Same derivation as the constructor, but it also resets scale_ to 1 and orientation_ to
        /// 0, so earlier rotation or scaling is discarded.
        /// </summary>
        public void resetRay(Vector2 start, Vector2 end) {
            scale_ = 1;
            orientation_ = 0;
            pos_.x = (start.x + end.x) * .5f;
            pos_.y = (start.y + end.y) * .5f;
            p1_.x = start.x - pos_.x;
            p1_.y = start.y - pos_.y;
            p2_.x = end.x - pos_.x;
            p2_.y = end.y - pos_.y;
            dir_.x = p2_.x - p1_.x;
            dir_.y = p2_.y - p1_.y;
            length_ = dir_.magnitude;
            dir_.Normalize();
            r_ = length_ * .5f;
            axis_.x = -dir_.y;
            axis_.y = dir_.x;
            span_.x = pos_.x * axis_.x + pos_.y * axis_.y;
            span_.y = span_.x;
        }

        /// <summary>
        /// Projects the center (a) and the half-extent vector r_ * dir_ (b) onto axis, and returns
        /// (min, max). Example: pos_ (2,0), dir_ (1,0), r_ 2 on axis (-1,0) gives a = -2 and b = -2
        /// &lt; 0, so the result is (-4, 0). Because it uses r_, it follows scaling.
        /// </summary>
        internal override Vector2 getSpan(Vector2 axis) {
            float a = pos_.x * axis.x + pos_.y * axis.y;
            float b = dir_.x * axis.x + dir_.y * axis.y;
            b *= r_;
            if (b < 0) {
                return new Vector2(a + b, a - b);
            }
            return new Vector2(a - b, a + b);
        }

        /// <summary>
        /// Cheap bounding-circle rejection with squared distances; a strict comparison means
        /// circles that only touch count as no collision. Only then does the other shape run its
        /// exact ray test.
        /// </summary>
        public override bool collidesWith(CollisionShape o) {

            float rSum = r_ + o.r_;
            float xDiff = pos_.x - o.pos_.x; 
            float yDiff = pos_.y - o.pos_.y; 
            return (xDiff*xDiff + yDiff*yDiff < rSum*rSum) && o.collidesWithRay(this);
        }

        internal override bool collidesWithCircle(CollisionCircle o) {
            return CollisionAlgorithms.CheckCircleRay(o, this);
        }
        internal override bool collidesWithPoly(CollisionPoly o) {
            return CollisionAlgorithms.CheckPolyRay(o, this);
        }
        internal override bool collidesWithRay(CollisionRay o) {
            return CollisionAlgorithms.CheckRayRay(this, o);
        }
        internal override bool collidesWithTriangle(CollisionTriangle o) {
            return CollisionAlgorithms.CheckRayTriangle(this, o);
        }
        internal override bool collidesWithPoint(CollisionPoint o) {
            return CollisionAlgorithms.CheckRayPoint(this, o);
        }

        /// <summary>
        /// Double dispatch: the other shape's getOverlapWithRay selects the algorithm for its own
        /// type paired with a ray.
        /// </summary>
        public override float getOverlap(CollisionShape o, ref Vector2 outAxis) {
            return o.getOverlapWithRay(this, ref outAxis);
        }
        internal override float getOverlapWithCircle(CollisionCircle o, ref Vector2 outAxis) {
            return CollisionAlgorithms.OverlapCircleRay(o, this, ref outAxis);
        }
        internal override float getOverlapWithPoly(CollisionPoly o, ref Vector2 outAxis) {
            return CollisionAlgorithms.OverlapPolyRay(o, this, ref outAxis);
        }
        internal override float getOverlapWithRay(CollisionRay o, ref Vector2 outAxis) {
            return CollisionAlgorithms.OverlapRayRay(this, o, ref outAxis);
        }
        internal override float getOverlapWithTriangle(CollisionTriangle o, ref Vector2 outAxis) {
            return CollisionAlgorithms.OverlapRayTriangle(this, o, ref outAxis);
        }
        internal override float getOverlapWithPoint(CollisionPoint o, ref Vector2 outAxis) {
            return CollisionAlgorithms.OverlapRayPoint(this, o, ref outAxis);
        }

        /// <summary>
        /// Offsets, direction and normal are rotated about pos_, so the segment turns around its
        /// midpoint. The span is recomputed because the normal changed while pos_ did not.
        /// </summary>
        public override void rotateRad(float angle) {
            orientation_ += angle;
            float sine = Mathf.Sin(angle);
            float cosine = Mathf.Cos(angle);
            Vector2 temp = new Vector2();
            temp.x = p1_.x * cosine - p1_.y * sine;
            temp.y = p1_.x * sine + p1_.y * cosine;
            p1_ = temp;
            temp.x = p2_.x * cosine - p2_.y * sine;
            temp.y = p2_.x * sine + p2_.y * cosine;
            p2_ = temp;
            temp.x = dir_.x * cosine - dir_.y * sine;
            temp.y = dir_.x * sine + dir_.y * cosine;
            dir_ = temp;
            temp.x = axis_.x * cosine - axis_.y * sine;
            temp.y = axis_.x * sine + axis_.y * cosine;
            axis_ = temp;
            float span = Vector2Util.Dot(pos_, axis_);
            span_.x = span;
            span_.y = span;
        }

        /// <summary>
        /// The factor is relative to the current scale_, so calling this twice with the same value
        /// changes nothing the second time. scale_ must be non-zero, since it is the divisor.
        /// Endpoints and r_ scale about the midpoint.
        /// </summary>
        public override void setScaleUniform(float scale) {
            float factor = scale / scale_;
            p1_.x *= factor;
            p1_.y *= factor;
            p2_.x *= factor;
            p2_.y *= factor;
            r_ *= factor;
            scale_ = scale;
        }

        /// <summary>
        /// Only pos_ and the span along the unchanged normal are updated; the offsets carry the
        /// segment along.
        /// </summary>
        public override void moveTo(Vector2 pos) {
            pos_ = pos;
            float span = Vector2Util.Dot(pos_, axis_);
            span_.x = span;
            span_.y = span;
        }

        /// <summary>
        /// Sorts each coordinate of the two offsets into min and max, then shifts them by pos_.
        /// </summary>
        public override Math.AABBox getBounds() {
            float minX, maxX;
            if (p1_.x < p2_.x) {
                minX = p1_.x;
                maxX = p2_.x;
            }
            else {
                minX = p2_.x;
                maxX = p1_.x;
            }
            float minY, maxY;
            if (p1_.y < p2_.y) {
                minY = p1_.y;
                maxY = p2_.y;
            }
            else {
                minY = p2_.y;
                maxY = p1_.y;
            }
            return new Math.AABBox(pos_.x + minX, pos_.x + maxX, pos_.y + minY, pos_.y + maxY);
        }

        public override float computeMomentOfInertia() {
            return 0;
        }

        public override object Clone() {
            return new CollisionRay(this);
        }

        /// <summary>
        /// Returns the offsets relative to pos_, not world coordinates.
        /// </summary>
        public override List<Vector2> getRelativeOutlinePoints() {
            List<Vector2> res = new List<Vector2>();
            res.Add(p1_);
            res.Add(p2_);
            return res;
        }

        /// <summary>
        /// Starts from both world start points and divides two cross products to get a distance
        /// along o's unit direction. Adding that distance to o's start gives the crossing point of
        /// the two lines. It is meant for rays already known to collide; parallel directions make
        /// the divisor zero.
        /// </summary>
        public Vector2 getIntersectionOfCollidingRays(CollisionRay o) {
            Vector2 p1 = pos_ + p1_;
            Vector2 p2 = o.pos_ + o.p1_;

            float cross1 = Vector2Util.Cross(p2 - p1, dir_);
            float cross2 = Vector2Util.Cross(dir_, o.dir_);
            float factor = cross1 / cross2;

            return p2 + factor * o.dir_;
        }
    }

}
