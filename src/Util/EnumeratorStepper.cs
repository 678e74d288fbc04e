/*
 * Steps an iterator that may yield nested iterators, one MoveNext at a time, running each nested
 * one before going on with its parent (as EnumeratorUtil.Finish does all at once).
 */
using System.Collections;
using System.Collections.Generic;

namespace Util
{
    public class EnumeratorStepper
    {
        public EnumeratorStepper(IEnumerator enumerator)
        {
            stack_.Add(enumerator);
        }

        /** \brief Advances one step; false once everything has run */
        public bool step()
        {
            while (stack_.Count > 0)
            {
                IEnumerator current = stack_[stack_.Count - 1];
                if (current.MoveNext())
                {
                    if (current.Current is IEnumerator)
                        stack_.Add(current.Current as IEnumerator);
                    return true;
                }
                stack_.Pop();
            }
            return false;
        }

        private readonly List<IEnumerator> stack_ = new List<IEnumerator>();
    }
}
