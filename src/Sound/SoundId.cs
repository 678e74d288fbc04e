using System;

namespace Sound
{
    /// <summary>
    /// A (clonable) reference to play a sound.
    /// </summary>
    public class SoundId : ICloneable
    {
        private static int NextId_;
        
        internal readonly int id_;

        internal SoundId()
        {
            id_ = NextId_++;
        }

        private SoundId(SoundId o)
        {
            id_ = o.id_;
        }

        public object Clone()
        {
            return new SoundId(this);
        }
    }
}
