/*
 * Enumerates several read-only lists as one sequence, in the order they were added, without
 * copying any elements. The chain stores references to the lists, so changes made to them later
 * show up in the enumeration. The enumerator keeps two positions: the index of the current list
 * and the index within it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Util
{
    public class ListChain<T> : IEnumerable<T>
    {
        public ListChain(params IReadOnlyList<T>[] lists)
        {
            // The array of lists is copied into a new list, but each list inside it is still the
            // caller's own object.
            listChain_ = new List<IReadOnlyList<T>>(lists);
        }

        public ListChain(IReadOnlyList<T> first, params IReadOnlyList<T>[] olists)
        {
            listChain_ = new List<IReadOnlyList<T>>();
            listChain_.Add(first);
            listChain_.AddRange(olists);
        }

        public ListChain(IReadOnlyList<T> first, ListChain<T> o)
        {
            listChain_ = new List<IReadOnlyList<T>>();
            listChain_.Add(first);
            // Takes the list references that o holds at this moment, so lists added to o later are
            // not seen by this chain.
            listChain_.AddRange(o.listChain_);
        }

        /// <summary>
        /// Returns this so calls can be chained, as in new ListChain&lt;int&gt;(a).And(b).And(c).
        /// </summary>
        public ListChain<T> And(IReadOnlyList<T> next)
        {
            listChain_.Add(next);
            return this;
        }

        public void Add(IReadOnlyList<T> next)
        {
            listChain_.Add(next);
        }


        public IEnumerator<T> GetEnumerator()
        {
            return new ListChainEnumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new ListChainEnumerator(this);
        }

        class ListChainEnumerator : IEnumerator<T>
        {
            public ListChainEnumerator(ListChain<T> listChain)
            {
                listChain_ = listChain;
            }

            /// <summary>
            /// Reads straight from the underlying list, so it is only meaningful after MoveNext has
            /// returned true.
            /// </summary>
            public T Current => listChain_.listChain_[currList_][currIndexInList_];

            object IEnumerator.Current => listChain_.listChain_[currList_][currIndexInList_];

            /// <summary>
            /// Empty lists are skipped: with lists [1], [] and [2], the first call gives 1; the
            /// second passes the end of list 0, finds list 1 empty, and gives 2; the third runs
            /// past list 2 and returns false.
            /// </summary>
            public bool MoveNext()
            {
                bool result = false;
                while (currList_ < listChain_.listChain_.Count)
                {
                    currIndexInList_++;
                    if (currIndexInList_ < listChain_.listChain_[currList_].Count)
                    {
                        result = true;
                        break;
                    }
                    currList_++;
                    // The index is set to -1 so that the increment at the top of the loop lands on
                    // 0.
                    currIndexInList_ = -1;
                }
                return result;
            }

            public void Reset()
            {
                currList_ = 0;
                currIndexInList_ = -1;
            }

            #region IDisposable Support

            private bool disposedValue_ = false;

            /// <summary>
            /// Drops the reference to the chain only once; any later call just sets the flag again.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (!disposedValue_)
                {
                    listChain_ = null;
                }
                disposedValue_ = true;
            }

            ~ListChainEnumerator()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            #endregion IDisposable Support

            ListChain<T> listChain_;
            int currList_ = 0;
            /// <summary>
            /// A value of -1 means the enumerator stands before the first element of the current
            /// list.
            /// </summary>
            int currIndexInList_ = -1;
        }

        List<IReadOnlyList<T>> listChain_;
    }
}
