/*
 * Element type of iterators that yield only to pause (they yield null); it carries no value.
 */
namespace Util
{
    public sealed class VoidType
    {
        private VoidType() { }
    }
}
