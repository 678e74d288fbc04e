/*
 * Holds two values, possibly of different types, in the public mutable fields first_ and second_.
 */
namespace Util
{
    public class Pair<FType, SType>
    {
        public Pair()
        { }

        public Pair(FType first, SType second)
        {
            first_ = first;
            second_ = second;
        }

        public FType first_;
        public SType second_;
    }
}
