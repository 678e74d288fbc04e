using System;

namespace Sound
{
    /// <summary>
    /// A class stores number limit of sound effect channels and delays.
    /// </summary>
    public class SoundFxLimits : IComparable<SoundFxLimits>
    {
        internal int threshold_;
        internal float sfxDelay_;
        internal float contSfxDelay_;

        public SoundFxLimits(int channelThreshold, float sfxDelay, float contSfxDelay)
        {
            threshold_ = channelThreshold;
            sfxDelay_ = sfxDelay;
            contSfxDelay_ = contSfxDelay;
        }

        public int CompareTo(SoundFxLimits o)
        {
            return threshold_.CompareTo(o.threshold_);
        }
    }
}
