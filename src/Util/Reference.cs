/*
 * Wraps one value in a mutable, serializable holder so that several owners can share it and change
 * it. Create takes holders from a pool, and free clears the value before handing the holder back.
 * ConstReference gives a read-only view that always reads the holder's current value.
 */
using UnityEngine;

namespace Util
{
    [System.Serializable]
    public class Reference<T> : IFreeable
    {
        #region Creation

        [SerializeField]
        public T value_;
        

        public static Reference<T> Create(T val)
        {
            var ret = Pool.create();
            ret.value_ = val;
            return ret;
        }
        public static Reference<T> Create()
        {
            return Pool.create();
        }

        public Reference() { value_ = default(T); }
        public Reference(T initialValue)
        {
            value_ = initialValue;
        }
        #endregion

        #region new convenience functionality

        public static implicit operator T(Reference<T> reference)
        {
            return reference.value_;
        }

        /// <summary>
        /// Each call makes a new view, and the view reads value_ live, so later changes made
        /// through this holder show up in it.
        /// </summary>
        public ConstReference<T> getConstRef()
        {
            return new ConstReference<T>(this);
        }
        #endregion

        #region Pool Stuff

        static Pool<Reference<T>> Pool = PoolMgr.CreatePool<Reference<T>>(0, false);
        public void free()
        {
            // Resetting the value first means that a pooled holder no longer keeps the old value
            // reachable.
            value_ = default(T);
            Pool.free(this);
        }
        #endregion
    }

    public class ConstReference<T>
    {
        public ConstReference(Reference<T> reference)
        {
            parentRef_ = reference;
        }

        public T value_ => parentRef_.value_;

        public static implicit operator T(ConstReference<T> reference)
        {
            return reference.parentRef_.value_;
        }

        Reference<T> parentRef_;
    }
}
