// Part of the Unity stand-in: an integer range given by start and length.
namespace UnityEngine
{
    public struct RangeInt
    {
        public int start;
        public int length;

        public RangeInt(int start, int length) { this.start = start; this.length = length; }

        public int end { get { return start + length; } }
    }
}
