/*
 * Base of the broadphases (CollisionTree): keeps the objects added to it, links each to it, and
 * offers the queries between two broadphases and between a broadphase and one object.
 */
using System;
using System.Collections.Generic;

namespace Collision {

    public abstract class Broadphase<T> where T : CollidableObject<T> {

        protected bool collidesWithSelf_;
        private List<T> objects_ = new List<T>();

        protected Broadphase(bool collidesWithSelf) {
            collidesWithSelf_ = collidesWithSelf;
        }

        public void addObject(T obj) {
            obj.broadphase_ = this;
            objects_.Add(obj);
            onAdd(obj);
        }

        internal void removeObject(T obj) {
            onRemove(obj);
            objects_.Remove(obj);
            obj.broadphase_ = null;
        }

        /** Calls back for every pair of an object of this broadphase and one of other that collide. */
        public void onCollisionsBetween<O>(Broadphase<O> other, Action<T, O> callback) where O : CollidableObject<O> {
            other.updateBroadphase();
            for (int i = 0, n = objects_.Count; i < n; ++i) {
                other.onCollisionsWithObjectInternalReversed(objects_[i], callback);
            }
        }

        /** Calls back for every object of this broadphase that collides with obj. */
        public void onCollisionsWithObject<O>(O obj, Action<T> callback) where O : CollidableObject<O> {
            updateBroadphase();
            onCollisionsWithObjectInternal<O>(obj, (t, o) => callback(t));
        }

        protected abstract void onAdd(T obj);
        protected abstract void onRemove(T obj);

        public abstract bool hasCollision(CollisionShape query);
        public abstract void onCollisions(CollisionShape query, Action<T> callback);
        public abstract void onCollisionsSelf(Action<T, T> callback);
        public abstract void onCondCollisions(CollisionShape query, Func<T, bool> callback);
        public abstract void onCondCollisionsSelf(Func<T, T, bool> callback);

        internal abstract void onCollisionsWithObjectInternal<O>(O rhsObj, Action<T, O> callback)
            where O : CollidableObject<O>;
        internal abstract void onCollisionsWithObjectInternalReversed<O>(O lhsObj, Action<O, T> callback)
            where O : CollidableObject<O>;
        internal abstract bool onCondCollisionsWithObjectInternal<O>(O rhsObj, Func<T, O, bool> callback)
            where O : CollidableObject<O>;
        internal abstract bool onCondCollisionsWithObjectInternalReversed<O>(O lhsObj, Func<O, T, bool> callback)
            where O : CollidableObject<O>;

        internal abstract void updateBroadphase();
        internal abstract void dirty(CollidableObject<T> obj);
    }
}
