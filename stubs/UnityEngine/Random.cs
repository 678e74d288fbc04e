// Part of the Unity stand-in: the shared random generator (int Range excludes max, float Range includes it).
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random rng_ = new System.Random();

        // A float in [min, max], both ends included.
        public static float Range(float min, float max)
        {
            float t = rng_.Next(0, 0x1000001) / (float)0x1000000;
            return min + (max - min) * t;
        }

        // An int in [min, max); min when the range is empty.
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return rng_.Next(min, max);
        }
    }
}
