/*
 * Cached object arrays for reflection calls. GetCachedObjArray hands out a free array of the
 * asked length (a new one when all are in use, so nested calls are safe) and free returns it.
 */
using System.Collections.Generic;

namespace Util
{
    public static class ArrayUtil
    {
        public static readonly object[] EMPTY_OBJECT_LIST = new object[0];

        public static object[] GetCachedObjArray(int length)
        {
            List<object[]> cache;
            if (Cache_.TryGetValue(length, out cache) && cache.Count > 0)
            {
                return cache.Pop();
            }
            return new object[length];
        }

        public static void free(object[] array)
        {
            List<object[]> cache;
            if (!Cache_.TryGetValue(array.Length, out cache))
            {
                cache = new List<object[]>();
                Cache_[array.Length] = cache;
            }
            System.Array.Clear(array, 0, array.Length);
            cache.Add(array);
        }

        private static readonly Dictionary<int, List<object[]>> Cache_ = new Dictionary<int, List<object[]>>();
    }
}
