/*
 * Music made of a single sound object that the loader sets through the SetLoop callback. play and
 * playOnce store the SoundId the sound manager returns in id_, which isPlaying and stop pass back;
 * stop clears id_ after asking for the fade-out.
 */
using System.Collections.Generic;

using UnityEngine;

using Sound;

using Loading;

namespace Music {
  /// <summary>
  /// Music that contains only one seamless loop.
  /// </summary>
  public class GameMusicLoop : GameMusic {
    
    private SoundObj music_;
    private SoundId id_;
    
    /// <summary>
    /// For ObjPool.
    /// </summary>
    public GameMusicLoop() {
    }
    
    private static List<Loadable> GetLoadableParams() {
      List<Loadable> res = new List<Loadable>();
      
      res.Add(
        LoadableSoundObj.CreateInstance(
          "Music",
          null,
          SetLoop));
      
      return res;
    }
    
    /// <summary>
    /// target must be a GameMusicLoop; any other object makes the as-cast yield null and the
    /// assignment throw.
    /// </summary>
    private static void SetLoop(object target, SoundObj val) {
      (target as GameMusicLoop).music_ = val;
    }
    
    internal override float getPlayTime() {
      return music_.getPlayTime();
    }
    
    internal override void play() {
      id_ = SoundMgr.Instance_.playMusic(music_);
    }
    
    internal override void playOnce() {
      id_ = SoundMgr.Instance_.playMusic(music_, false, 0, false);
    }

    internal override void stop(float fadeOutTime) {
      SoundMgr.Instance_.stopMusic(id_, fadeOutTime);
      id_ = null;
    }
    
    internal override bool isPlaying() {
      return SoundMgr.Instance_.isPlaying(id_);
    }
    
    internal override string getName() {
      return music_.getName();
    }
  }
}
