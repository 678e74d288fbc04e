/*
 * Runs coroutine-style enumerators to completion synchronously, descending into any enumerator
 * they yield and resuming the parent after it ends, using an explicit stack instead of recursion.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Util
{
    public static class EnumeratorUtil
    {
        public static void Finish(this IEnumerator enumerator)
        {
            List<IEnumerator> stack = new List<IEnumerator>();
            stack.Add(enumerator);
            while (stack.Count > 0)
            {
                IEnumerator current = stack.Last();
                while (current.MoveNext())
                {
                    // A yielded enumerator becomes the one being advanced; the parent stays on the
                    // stack below it and continues once the child is exhausted and popped.
                    if (current.Current is IEnumerator)
                    {
                        current = current.Current as IEnumerator;
                        stack.Add(current);
                    }
                }
                stack.Pop();
            }
        }

        /// <summary>
        /// Returns the last non-enumerator value yielded anywhere in the nesting, or default(T) if
        /// none; e.g. yielding 1, then a child that yields 2, then 3 returns 3.
        /// </summary>
        public static T Finish<T>(this IEnumerator<T> enumerator)
        {
            List<IEnumerator<T>> stack = new List<IEnumerator<T>>();
            stack.Add(enumerator);
            T rtrn = default(T);
            while (stack.Count > 0)
            {
                IEnumerator<T> current = stack.Last();
                while (current.MoveNext())
                {
                    if (current.Current is IEnumerator<T>)
                    {
                        current = current.Current as IEnumerator<T>;
                        stack.Add(current);
                    }
                    else
                    {
                        rtrn = current.Current;
                    }
                }
                stack.Pop();
            }
            return rtrn;
        }

        public static EnumeratorStepper ToStepper(this IEnumerator enumerator)
        {
            return new EnumeratorStepper(enumerator);
        }
    }
}
