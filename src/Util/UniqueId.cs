/*
 * Base of id types: each new id gets the next number of its type T, and a copy keeps the number
 * of the id it was made from. Ids are equal when their numbers are.
 */
using System;

namespace Util
{
    public abstract class UniqueId<T> : ICloneable where T : UniqueId<T>
    {
        protected UniqueId()
        {
            id_ = ++LastId_;
        }

        protected UniqueId(T other)
        {
            id_ = other.id_;
        }

        public abstract object Clone();

        public override bool Equals(object obj)
        {
            T other = obj as T;
            return other != null && ((UniqueId<T>)other).id_ == id_;
        }

        public override int GetHashCode()
        {
            return id_.GetHashCode();
        }

        public override string ToString()
        {
            return typeof(T).Name + "#" + id_;
        }

        private static long LastId_ = 0;
        private readonly long id_;
    }
}
