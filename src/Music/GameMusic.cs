/*
 * Abstract base for music that reports its length and name, plays looped or once, stops with a
 * fade-out time and reports whether it is still playing.
 */
using Sound;

using Loading;

namespace Music {
  /// <summary>
  /// Generic music interface.
  /// </summary>
  public abstract class GameMusic {
    internal abstract float getPlayTime();
    internal abstract void play();
    internal abstract void playOnce();
    internal abstract void stop(float fadeOutTime);
    internal abstract bool isPlaying();
    internal abstract string getName();
    
    public GameMusic() {
    }
  }
}
