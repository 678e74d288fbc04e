// Part of the Unity stand-in: the audio clock, in seconds since the program started (wall clock).
using System.Diagnostics;

namespace UnityEngine
{
    public static class AudioSettings
    {
        private static readonly Stopwatch Clock_ = Stopwatch.StartNew();

        public static double dspTime { get { return Clock_.Elapsed.TotalSeconds; } }
    }
}
