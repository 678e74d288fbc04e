/*
 * A box-shaped ragdoll obstacle that is also a node of a circular doubly linked list. A
 * default-constructed instance links to itself and serves as the list head, and RagdollMgr appends
 * each wall and box with addBefore on that head. The box can be moved or scaled in place, and
 * later collision passes test particles against the updated bounds_.
 */
using UnityEngine;

using Math;
using Util;

namespace Ragdoll {
    public class RagdollObstacleAABB : RagdollObstacle, IMoveable, IFreeable {

        internal RagdollObstacleAABB     prev_;
        internal RagdollObstacleAABB     next_;

        internal AABBox bounds_;

        /// <summary>
        /// After unlinking, the node points at itself, so a second free does nothing.
        /// </summary>
        internal void removeFromList() {
            prev_.next_    = next_;
            next_.prev_    = prev_;

            prev_          = this;
            next_          = this;
        }

        internal void addAfter(RagdollObstacleAABB o) {
            o.next_         = next_;
            o.prev_         = this;

            next_.prev_     = o;
            next_           = o;
        }
        internal void addBefore(RagdollObstacleAABB o) {
            o.next_         = this;
            o.prev_         = prev_;

            prev_.next_     = o;
            prev_           = o;
        }

        internal RagdollObstacleAABB(AABBox bounds) : this() {
            bounds_ = bounds;
        }

        internal RagdollObstacleAABB() {
            next_            = this;
            prev_            = this;
        }

        // IMoveable
        public void move(Vector2 dist) {
            bounds_.move(dist);
        }
        public void moveTo(Vector2 pos) {
            bounds_.moveTo(pos);
        }
        public Vector2 getPosition() {
            return bounds_.center_;
        }

        public void setScaleUniform(float scale) {
            bounds_.scale(scale, true);
        }

        public void free() {
            removeFromList();
        }
    }
}
