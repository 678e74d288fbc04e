using UnityEngine;
using Util;

namespace Sound
{
    /// <summary>
    /// Custom music events.
    /// </summary>
    public sealed class MusicEventType : CustomEnum<MusicEventType>
    {
        /// <summary>
        /// Represents the event of starting playing music clip.
        /// </summary>
        public static readonly MusicEventType STARTED = new MusicEventType("Started");
        
        /// <summary>
        /// Represents the event of stopping playing music clip.
        /// </summary>
        public static readonly MusicEventType STOPPED = new MusicEventType("Stopped");
        
        /// <summary>
        /// Represents the event of music clip playing to the end.
        /// </summary>
        public static readonly MusicEventType ENDED = new MusicEventType("Ended");
        
        private MusicEventType(string name) : base(name)
        {
        }

        private MusicEventType() : base(null)
        {
        }
    }
}
