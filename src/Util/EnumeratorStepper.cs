/*
 * An iterator to be run one step at a time, made by EnumeratorUtil.ToStepper. No caller steps
 * one yet, so it only holds the iterator.
 */
using System.Collections;

namespace Util
{
    public class EnumeratorStepper
    {
        public EnumeratorStepper(IEnumerator enumerator)
        {
            enumerator_ = enumerator;
        }

        private readonly IEnumerator enumerator_;
    }
}
