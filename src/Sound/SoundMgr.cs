/*
 * Plays music: each playMusic call opens a SoundChannel (or a SoundChannelLoop for an intro
 * followed by a loop) and returns a SoundId naming it. stopMusic stops a piece at once or fades
 * its volume out linearly over the given time, after which update stops and frees the channel.
 * update also frees channels of pieces played once that have come to their end.
 */
using System.Collections.Generic;

using UnityEngine;

using Util;

namespace Sound {
  public class SoundMgr {
    public const float MUSIC_FADE_OUT_TIME = 5f;
    const float MUSIC_VOLUME = 1f;
    const int MUSIC_PRIORITY = 0;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void ExpPlayModeResetStatics() {
      InstanceRef_ = null;
    }

    static SoundMgr InstanceRef_ = null;
    public static SoundMgr Instance_ {
      get {
        if (InstanceRef_ == null) {
          InstanceRef_ = new SoundMgr();
        }
        return InstanceRef_;
      }
    }

    SoundMgr() { }

    public SoundId playMusic(SoundObj music) {
      return playMusic(music, false, 0f, true);
    }

    // fadeIn raises the volume from 0 over MUSIC_FADE_OUT_TIME; position is the start time in
    // seconds; loop plays the piece again and again.
    public SoundId playMusic(SoundObj music, bool fadeIn, float position, bool loop) {
      return addMusic(new SoundChannel(music.snd_, fadeIn ? 0f : MUSIC_VOLUME, loop, MUSIC_PRIORITY, position), fadeIn);
    }

    public SoundId playMusic(SoundObj intro, SoundObj loop) {
      return playMusic(intro, loop, false, 0f, true);
    }

    // As above, with the loop part played once (loop false) or endlessly after the intro.
    public SoundId playMusic(SoundObj intro, SoundObj loop, bool fadeIn, float position, bool loopMoreThanOnce) {
      return addMusic(new SoundChannelLoop(intro.snd_, loop.snd_, fadeIn ? 0f : MUSIC_VOLUME, MUSIC_PRIORITY,
                                           position, loopMoreThanOnce), fadeIn);
    }

    public void stopMusic(SoundId id) {
      stopMusic(id, 0f);
    }

    public void stopMusic(SoundId id, float fadeOutTime) {
      Music music;
      if (id == null || !musics_.TryGetValue(id.id_, out music)) {
        return;
      }
      if (fadeOutTime <= 0f) {
        freeMusic(id.id_);
      } else {
        music.fadeTime_ = -fadeOutTime;
        music.fadeLeft_ = fadeOutTime;
        music.fadeVolume_ = music.channel_.getVolume();
      }
    }

    // False once the piece is stopped, has faded out or, played once, has come to its end.
    public bool isPlaying(SoundId id) {
      Music music;
      return id != null && musics_.TryGetValue(id.id_, out music) && music.channel_.isPlaying();
    }

    public void update(float elapsedTime) {
      finished_.Clear();
      foreach (var pair in musics_) {
        Music music = pair.Value;
        if (music.fadeTime_ != 0f) {
          // A positive fadeTime_ fades in to MUSIC_VOLUME, a negative one fades out to 0.
          music.fadeLeft_ -= elapsedTime;
          float ratio = Mathf.Clamp01(music.fadeLeft_ / Mathf.Abs(music.fadeTime_));
          if (music.fadeTime_ > 0f) {
            music.channel_.setVolume(MUSIC_VOLUME * (1f - ratio));
          } else {
            music.channel_.setVolume(music.fadeVolume_ * ratio);
          }
          if (music.fadeLeft_ <= 0f) {
            if (music.fadeTime_ < 0f) {
              finished_.Add(pair.Key);
            }
            music.fadeTime_ = 0f;
          }
        }
        if (!music.channel_.isPlaying()) {
          finished_.Add(pair.Key);
        }
      }
      foreach (int id in finished_) {
        freeMusic(id);
      }
    }

    SoundId addMusic(SoundChannel channel, bool fadeIn) {
      var id = new SoundId();
      var music = new Music();
      music.channel_ = channel;
      if (fadeIn) {
        music.fadeTime_ = MUSIC_FADE_OUT_TIME;
        music.fadeLeft_ = MUSIC_FADE_OUT_TIME;
      }
      musics_[id.id_] = music;
      return id;
    }

    void freeMusic(int id) {
      Music music;
      if (musics_.TryGetValue(id, out music)) {
        musics_.Remove(id);
        music.channel_.stop();
        music.channel_.free();
      }
    }

    class Music {
      internal SoundChannel channel_;
      internal float fadeTime_;
      internal float fadeLeft_;
      internal float fadeVolume_;
    }

    Dictionary<int, Music> musics_ = new Dictionary<int, Music>();
    List<int> finished_ = new List<int>();
  }
}
