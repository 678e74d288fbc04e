/*
 * List helpers used as extensions and as plain statics: stack and queue operations on List<T>,
 * removal by swapping in the last element (also of a random element), building filled lists,
 * copying, and freeing every element of a list of IFreeable.
 */
using System;
using System.Collections.Generic;

namespace Util
{
    public static class ListUtil
    {
        /** \brief Frees each element and empties the list; a null list is left alone */
        public static void ClearAndFree<T>(this List<T> list) where T : IFreeable
        {
            if (list == null)
                return;
            for (int i = 0, l = list.Count; i < l; ++i)
            {
                if (list[i] != null)
                    list[i].free();
            }
            list.Clear();
        }

        /** \brief Removes and returns the first element */
        public static T Shift<T>(this List<T> list)
        {
            T first = list[0];
            list.RemoveAt(0);
            return first;
        }

        /** \brief Inserts at the front */
        public static void Unshift<T>(this List<T> list, T item)
        {
            list.Insert(0, item);
        }

        /** \brief Removes and returns the last element */
        public static T Pop<T>(this List<T> list)
        {
            return PopAt(list, list.Count - 1);
        }

        public static T PopAt<T>(this List<T> list, int index)
        {
            T item = list[index];
            list.RemoveAt(index);
            return item;
        }

        public static T Last<T>(this List<T> list)
        {
            return list[list.Count - 1];
        }

        /** \brief Removes the element at index by moving the last element into its place (order is not kept) */
        public static void RemoveAtWithLastSwap<T>(this List<T> list, int index)
        {
            int last = list.Count - 1;
            list[index] = list[last];
            list.RemoveAt(last);
        }

        /** \brief Removes and returns a random element, moving the last element into its place */
        public static T PopRandomWithLastSwap<T>(this List<T> list)
        {
            int index = Rand.RandomMgr.Instance_.randInt(list.Count);
            T item = list[index];
            RemoveAtWithLastSwap(list, index);
            return item;
        }

        public static List<T> Create<T>(params T[] items)
        {
            return new List<T>(items);
        }

        /** \brief A list of count new instances */
        public static List<T> Create<T>(int count) where T : new()
        {
            List<T> list = new List<T>(count);
            for (int i = 0; i < count; ++i)
                list.Add(new T());
            return list;
        }

        public static List<T> Create<T>(int count, T fill)
        {
            List<T> list = new List<T>(count);
            for (int i = 0; i < count; ++i)
                list.Add(fill);
            return list;
        }

        public static List<T> Create<T>(int count, Func<T> creator)
        {
            List<T> list = new List<T>(count);
            for (int i = 0; i < count; ++i)
                list.Add(creator());
            return list;
        }

        public static List<T> CreateNulled<T>(int count) where T : class
        {
            return Create<T>(count, (T)null);
        }

        /** \brief A new list holding a clone of each element that can be cloned, the element itself otherwise */
        public static List<T> Clone<T>(List<T> list)
        {
            List<T> copy = new List<T>(list.Count);
            CloneInto(list, copy);
            return copy;
        }

        /** \brief Empties to and fills it as Clone would */
        public static void CloneInto<T>(List<T> from, List<T> to)
        {
            to.Clear();
            for (int i = 0, l = from.Count; i < l; ++i)
            {
                ICloneable cloneable = from[i] as ICloneable;
                to.Add(cloneable != null ? (T)cloneable.Clone() : from[i]);
            }
        }

        /** \brief Adds every element of other to the end of list */
        public static void Append<T>(List<T> list, IEnumerable<T> other)
        {
            list.AddRange(other);
        }
    }
}
