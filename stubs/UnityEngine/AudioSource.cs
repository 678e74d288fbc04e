// Part of the Unity stand-in: plays an AudioClip (nothing is heard). Playback follows AudioSettings.dspTime: a
// source plays from PlayScheduled until Stop, or, when not looping, until the clip's end; time is the position in it.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private bool playing_;
        private double startDsp_;    // dspTime at which playing starts (or started)
        private float startPos_;     // position in the clip at startDsp_

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public int priority { get; set; } = 128;
        public AudioRolloffMode rolloffMode { get; set; }
        public float maxDistance { get; set; } = 500f;
        public bool ignoreListenerPause { get; set; }

        private float length { get { return clip == null ? 0f : clip.length; } }

        private double position
        {
            get { return playing_ ? startPos_ + System.Math.Max(0.0, AudioSettings.dspTime - startDsp_) : startPos_; }
        }

        // Seconds into the clip; setting it seeks.
        public float time
        {
            get
            {
                double t = position;
                if (loop && length > 0f) t %= length;
                return (float)System.Math.Min(t, length);
            }
            set
            {
                startPos_ = value;
                if (playing_) startDsp_ = System.Math.Max(startDsp_, AudioSettings.dspTime);
            }
        }

        public bool isPlaying { get { return playing_ && (loop || position < length); } }

        public void PlayScheduled(double time)
        {
            playing_ = clip != null;
            startDsp_ = time;
        }

        public void Stop()
        {
            playing_ = false;
            startPos_ = 0f;
        }
    }
}
