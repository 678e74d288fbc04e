using UnityEngine;
using Util;

namespace Sound
{
    /// <summary>
    /// A sound channel wraps an <see cref="AudioSource"/> to play a audio clip.
    /// </summary>
    public class SoundChannel : IFreeable
    {
        /// <summary>
        /// Source component attached to the <see cref="gameObj_"/>.
        /// </summary>
        protected AudioSource source_;

        /// <summary>
        /// Game object that holds the source component.
        /// </summary>
        private GameObject gameObj_;

        /// <summary>
        /// Default constructor used by derived classes.
        /// </summary>
        protected SoundChannel()
        {
            if (EditorUtilWrapper.IN_GAME_MODE)
            {
                gameObj_ = new GameObject("SoundChannel", typeof(AudioSource));
                source_ = gameObj_.GetComponent<AudioSource>();
                source_.rolloffMode = AudioRolloffMode.Linear;
                source_.maxDistance = float.MaxValue;
            }
        }

        /// <summary>
        /// Constructs a new <see cref="SoundChannel"/> to play <paramref name="sound"/>
        /// with the supplied <paramref name="position"/>, <paramref name="volume"/>,
        /// and <paramref name="priority"/>.
        /// </summary>
        /// <param name="sound">The sound to play.</param>
        /// <param name="volume">The volume of the sound.</param>
        /// <param name="loop">Whether the sound will loop.</param>
        /// <param name="priority">The playing priority of the sound.</param>
        /// <param name="position">Start time of sound playing in seconds.</param>
        public SoundChannel(AudioClip sound, float volume, bool loop, int priority, float position)
        {
            if (EditorUtilWrapper.IN_GAME_MODE)
            {
                gameObj_ = new GameObject("SoundChannel", typeof(AudioSource));
                source_ = gameObj_.GetComponent<AudioSource>();
                source_.clip = sound;
                source_.volume = volume;
                source_.loop = loop;
                source_.priority = priority;
                source_.time = position;
                source_.PlayScheduled(AudioSettings.dspTime);
                source_.rolloffMode = AudioRolloffMode.Linear;
                source_.maxDistance = float.MaxValue;
                source_.ignoreListenerPause = true;
            }
        }

        public AudioClip getAudioClip()
        {
            return source_.clip;
        }

        /// <summary>
        /// Gets the volume of the sound.
        /// </summary>
        /// <returns>Current volume of the sound.</returns>
        public virtual float getVolume()
        {
            return source_.volume;
        }

        /// <summary>
        /// Sets the volume of the sound.
        /// </summary>
        /// <param name="volume">The volume of the sound.</param>
        public virtual void setVolume(float volume)
        {
            source_.volume = volume;
        }

        /// <summary>
        /// Checks if it is playing <paramref name="clip"/>.
        /// </summary>
        /// <returns><c>true</c> if it is playing <paramref name="clip"/>, otherwise <c>false</c>.</returns>
        public virtual bool isPlayingClip(AudioClip clip)
        {
            return clip == source_.clip;
        }

        /// <summary>
        /// Stops the source.
        /// </summary>
        public virtual void stop()
        {
            source_.Stop();
        }

        /// <summary>
        /// Gets current playing position.
        /// </summary>
        /// <returns>Time of current playing position.</returns>
        public virtual float getTime()
        {
            return source_.time;
        }

        /// <summary>
        /// Gets the length of the sound.
        /// </summary>
        /// <returns>Length of the sound.</returns>
        public virtual float getLength()
        {
            return source_.clip.length;
        }

        /// <summary>
        /// Checks if the sound is playing.
        /// </summary>
        /// <returns><c>true</c> if it's playing, otherwise <c>false</c>.</returns>
        public virtual bool isPlaying()
        {
            return source_.isPlaying;
        }

        public virtual void free()
        {
            Object.Destroy(gameObj_);
            gameObj_ = null;
        }
    }
}
