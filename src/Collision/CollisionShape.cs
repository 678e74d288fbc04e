/*
 * Abstract base for every collision shape. It holds a center, a bounding radius, an orientation in
 * radians and a uniform scale. Pairwise tests use double dispatch: the public collidesWith and
 * getOverlap on one shape call the other's type-specific internal method, so each pair of concrete
 * types reaches one routine. Degree and absolute-orientation helpers all reduce to a relative
 * radian rotation through rotateRad.
 */
using System;
using System.Collections.Generic;
using Math;
using UnityEngine;

namespace Collision { 

    public abstract class CollisionShape : IArea, ICloneable, IMoveable, IScalableUniform, IBounded, IRotatable {

        internal Vector2 pos_;
        /// <summary>
        /// Bounding radius around pos_, used by subclasses and containsPos for a quick distance
        /// rejection before exact tests.
        /// </summary>
        internal float r_;
        /// <summary>
        /// Radians, accumulated by each rotateRad; getOrientation converts to degrees.
        /// </summary>
        internal float orientation_;
        internal float scale_ = 1;


        protected CollisionShape() {}
        public CollisionShape(Vector2 pos, float r) {
            pos_ = pos;
            r_ = r;
        }
        public CollisionShape(CollisionShape o) : this(o.pos_, o.r_) {
            scale_ = o.scale_;
            orientation_ = o.orientation_;
        }

        public virtual Vector2 getPosition() {
            return pos_;
        }
        public float getRadius() {
            return r_;
        }
        public abstract void moveTo(Vector2 pos);
        /// <summary>
        /// Default move goes through moveTo; a subclass whose moveTo calls move must override this
        /// to avoid endless recursion.
        /// </summary>
        public virtual void move(Vector2 dist) {
            moveTo(pos_ + dist);
        }
        /// <summary>
        /// Points on or outside the bounding circle return false at once. Otherwise a shared static
        /// point from CollisionAlgorithms is repositioned to pos and tested, rather than allocating
        /// a new one.
        /// </summary>
        public bool containsPos(Vector2 pos) {

            float xDiff = pos_.x - pos.x;
            float yDiff = pos_.y - pos.y;
            if (xDiff * xDiff + yDiff * yDiff < r_ * r_) {
                CollisionAlgorithms.IAREA_POINT.reset(pos);
                return collidesWithPoint(CollisionAlgorithms.IAREA_POINT);
            }
            return false;
        }

        /// <summary>
        /// Returns the shape's projection on axis as (min, max).
        /// </summary>
        internal abstract Vector2 getSpan(Vector2 axis);
        public abstract bool collidesWith(CollisionShape o);
        internal abstract bool collidesWithCircle(CollisionCircle o);
        internal abstract bool collidesWithPoly(CollisionPoly o);
        internal abstract bool collidesWithRay(CollisionRay o);
        internal abstract bool collidesWithTriangle(CollisionTriangle o);
        internal abstract bool collidesWithPoint(CollisionPoint o);

        public abstract float getOverlap(CollisionShape o, ref Vector2 outAxis);
        internal abstract float getOverlapWithCircle(CollisionCircle o, ref Vector2 outAxis);
        internal abstract float getOverlapWithPoly(CollisionPoly o, ref Vector2 outAxis);
        internal abstract float getOverlapWithRay(CollisionRay o, ref Vector2 outAxis);
        internal abstract float getOverlapWithTriangle(CollisionTriangle o, ref Vector2 outAxis);
        internal abstract float getOverlapWithPoint(CollisionPoint o, ref Vector2 outAxis);

        public void rotate(float angle) {
            rotateRad(angle * Mathf.Deg2Rad);
        }
        /// <summary>
        /// Rotates by the difference to the target; for example, orientation 0.5 and target 1.5
        /// gives rotateRad(1.0).
        /// </summary>
        public void setOrientationRad(float angle) {
            rotateRad(angle - orientation_);
        }
        public void setOrientation(float angle) {
            rotateRad(angle * Mathf.Deg2Rad - orientation_);
        }
        public float getOrientation() {
            return orientation_ * Mathf.Rad2Deg;
        }

        public float getOrientationRad() {
            return orientation_;
        }
        public abstract void rotateRad(float angle);

        public abstract void setScaleUniform(float scale);
        public float getScaleUniform() {
            return scale_;
        }

        public abstract AABBox getBounds();

        public abstract float computeMomentOfInertia();

        public abstract object Clone();

        public abstract List<Vector2> getRelativeOutlinePoints();
    }

}
