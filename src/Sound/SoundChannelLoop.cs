/*
 * Plays an intro clip on the base channel's source, then a second clip on its own AudioSource. The
 * second clip is scheduled on the DSP clock to start when the intro ends. Volume, stop, playing
 * checks and free act on both sources, while time and length add up the values of both parts.
 */
using UnityEngine;
using Util;

namespace Sound
{
    /// <summary>
    /// Derives from <see cref="SoundChannel"/> to play a sound with two parts: changeable start and endless loop.
    /// </summary>
    public class SoundChannelLoop : SoundChannel
    {
        private GameObject loopGameObj_;
        private AudioSource loopSource_;

        public SoundChannelLoop(AudioClip start, AudioClip loop, float volume, int priority, float position,
            bool loopMoreThanOnce)
            : base(start, volume, false, priority, position)
        {
            if (EditorUtilWrapper.IN_GAME_MODE)
            {
                loopGameObj_ = new GameObject("SoundChannel", typeof(AudioSource));
                loopSource_ = loopGameObj_.GetComponent<AudioSource>();
                loopSource_.clip = loop;
                loopSource_.volume = volume;
                // When loopMoreThanOnce is false, the second clip plays a single time after the
                // intro.
                loopSource_.loop = loopMoreThanOnce;
                loopSource_.priority = priority;

                // Intro length in seconds is samples divided by frequency. Since the intro starts
                // at position, that offset is subtracted. For example, 88200 samples at 44100 Hz
                // with position 0.5 schedules the loop 1.5 s after the current dspTime.
                double startTime = start.samples / (double) start.frequency;
                startTime += AudioSettings.dspTime - position;
                loopSource_.PlayScheduled(startTime);
                loopSource_.rolloffMode = AudioRolloffMode.Linear;
                loopSource_.maxDistance = float.MaxValue;
            }
        }

        public override void setVolume(float volume)
        {
            base.setVolume(volume);
            loopSource_.volume = volume;
        }

        public override bool isPlayingClip(AudioClip clip)
        {
            return clip == loopSource_.clip || base.isPlayingClip(clip);
        }

        public override void stop()
        {
            base.stop();
            loopSource_.Stop();
        }

        public override float getTime()
        {
            return loopSource_.time + base.getTime();
        }

        public override float getLength()
        {
            return loopSource_.clip.length + base.getLength();
        }

        public override bool isPlaying()
        {
            return loopSource_.isPlaying || base.isPlaying();
        }

        public override void free()
        {
            // Both game objects are destroyed, the intro's by the base call and the loop's here.
            base.free();
            Object.Destroy(loopGameObj_);
            loopGameObj_ = null;
        }
    }
}
