/*
 * An object with a collision shape of its own that can be registered in one Broadphase. Moving or
 * scaling it moves its shape and marks it dirty in its broadphase, so the broadphase re-sorts it
 * before its next query.
 */
using UnityEngine;
using Util;

namespace Collision {

    public class CollidableObject<T> : ICollidable, IFreeable where T : CollidableObject<T> {

        internal CollisionShape shape_;
        internal bool dirty_;
        internal CollisionTreeNode<T> broadphaseNode_;
        internal Broadphase<T> broadphase_;

        /** The shape is copied: shared shapes (CollisionPoint.ZERO, CollisionPoly.UNLIMITED) stay untouched. */
        public CollidableObject(CollisionShape shape) {
            shape_ = shape.Clone() as CollisionShape;
        }

        public CollidableObject(CollidableObject<T> o) : this(o.shape_) {}

        public CollisionShape getShape() {
            return shape_;
        }

        /** Takes over the given shape; the caller's reference is cleared. */
        public void setShape(ref CollisionShape shape) {
            shape_ = shape;
            shape = null;
            markDirty();
        }

        public Vector2 getPosition() {
            return shape_.getPosition();
        }

        public virtual void move(Vector2 dist) {
            shape_.move(dist);
            markDirty();
        }

        public virtual void moveTo(Vector2 pos) {
            shape_.moveTo(pos);
            markDirty();
        }

        public void setScaleUniform(float scale) {
            shape_.setScaleUniform(scale);
            markDirty();
        }

        public bool collidesWithShape(CollisionShape shape) {
            return shape_.collidesWith(shape);
        }

        public float getOverlapWithShape(CollisionShape shape, ref Vector2 outAxis) {
            return shape_.getOverlap(shape, ref outAxis);
        }

        public bool inBroadphase() {
            return broadphase_ != null;
        }

        public virtual void removeFromBroadphase() {
            if (broadphase_ != null) {
                broadphase_.removeObject(this as T);
            }
        }

        public virtual void free() {
            removeFromBroadphase();
        }

        private void markDirty() {
            if (broadphase_ != null && !dirty_) {
                dirty_ = true;
                broadphase_.dirty(this);
            }
        }
    }
}
