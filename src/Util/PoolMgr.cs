/*
 * Makes the object pools used across the code. A pool hands out a freed instance when it has
 * one and otherwise makes sizeChunk new ones at once; free puts an instance back. Pools made for
 * threaded use (the JSON nodes) lock around both.
 */
using System;
using System.Collections.Generic;

namespace Util
{
    public static class PoolMgr
    {
        /** \brief A pool that makes instances with their parameterless constructor.
         *  fillLimit fills the pool with one chunk up front. */
        public static Pool<T> CreatePool<T>(int sizeChunk = 10, bool fillLimit = true) where T : class, IFreeable
        {
            return new ChunkPool<T>(() => (T)Activator.CreateInstance(typeof(T), true), sizeChunk, fillLimit, false);
        }

        /** \brief A pool that makes instances with creator */
        public static Pool<T> CreatePool<T>(Func<T> creator, int sizeChunk, bool threadSafe = false) where T : class, IFreeable
        {
            return new ChunkPool<T>(creator, sizeChunk, false, threadSafe);
        }

        private class ChunkPool<T> : Pool<T> where T : class, IFreeable
        {
            public ChunkPool(Func<T> creator, int sizeChunk, bool fill, bool threadSafe)
            {
                creator_ = creator;
                sizeChunk_ = System.Math.Max(1, sizeChunk);
                lock_ = threadSafe ? new object() : null;
                if (fill)
                    addChunk();
            }

            public T create()
            {
                if (lock_ != null)
                {
                    lock (lock_) { return doCreate(); }
                }
                return doCreate();
            }

            public void free(T instance)
            {
                if (lock_ != null)
                {
                    lock (lock_) { free_.Add(instance); }
                    return;
                }
                free_.Add(instance);
            }

            public int getTotalInstances() { return total_; }
            public int getInstancesInUse() { return total_ - free_.Count; }

            public void reset()
            {
                free_.Clear();
                total_ = 0;
            }

            private T doCreate()
            {
                if (free_.Count == 0)
                    addChunk();
                return free_.Pop();
            }

            private void addChunk()
            {
                for (int i = 0; i < sizeChunk_; ++i)
                    free_.Add(creator_());
                total_ += sizeChunk_;
            }

            private readonly Func<T> creator_;
            private readonly int sizeChunk_;
            private readonly object lock_;
            private readonly List<T> free_ = new List<T>();
            private int total_;
        }
    }
}
