/*
 * Represents a movable magnet with a position, radius and force, linked into a circular doubly
 * linked list through prev_ and next_. A node linked to itself is a lone one-element ring, and
 * free() only unlinks the node from its neighbours.
 */
using UnityEngine;

namespace Ragdoll {
    public class RagdollMagnet : Math.IMoveable {
        internal RagdollMagnet prev_;
        internal RagdollMagnet next_;

        internal Vector2 pos_;
        internal float radius_;
        /// <summary>
        /// Squared radius, set only by the constructor; move and moveTo do not change it.
        /// </summary>
        internal float rSqrd_;
        internal float force_;

        internal void removeFromList() {
            prev_.next_ = next_;
            next_.prev_ = prev_;
            // Pointing back at itself leaves the node a valid one-element ring, so removing it
            // again only rewrites its own links.
            prev_ = this;
            next_ = this;
        }

        internal void addAfter(RagdollMagnet o) {
            o.next_ = next_;
            o.prev_ = this;
            next_.prev_ = o;
            next_ = o;
        }

        internal void addBefore(RagdollMagnet o) {
            o.next_ = this;
            o.prev_ = prev_;
            prev_.next_ = o;
            prev_ = o;
        }

        internal RagdollMagnet() {
            next_ = this;
            prev_ = this;
        }

        internal RagdollMagnet(
            Vector2 pos,
            float radius,
            float force
        ) : this() {
            pos_ = pos;
            radius_ = radius;
            rSqrd_ = radius * radius;
            force_ = force;
        }

        public void move(Vector2 dist) {
            pos_ += dist;
        }

        public void moveTo(Vector2 pos) {
            pos_ = pos;
        }

        public Vector2 getPosition() {
            return pos_;
        }

        public void free() {
            removeFromList();
        }
    }
}
