/*
 * Music made of an intro sound and a loop sound. The loader fills both through the callbacks
 * listed by GetLoadableParams, and playback hands the pair to the sound manager together. play and
 * playOnce store the SoundId the manager returns in id_, which isPlaying and stop pass back; stop
 * clears id_ after asking for the fade-out.
 */
using System.Collections.Generic;

using Sound;

using Loading;

namespace Music {
  /// <summary>
  /// Music that contains an intro to a looping part.
  /// </summary>
  public class GameMusicIntroAndLoop : GameMusic {
    
    /// <summary>
    /// Joins the two part names in getName; an intro named "a" and a loop named "b" give "a~b".
    /// </summary>
    private static readonly string LOOP_SEPERATOR = "~";
    
    private SoundObj intro_;
    private SoundObj loop_;
    private SoundId id_;
    
    /// <summary>
    /// For ObjPool.
    /// </summary>
    public GameMusicIntroAndLoop() {
    }
    
    private static List<Loadable> GetLoadableParams() {
      List<Loadable> res = new List<Loadable>();
      
      res.Add(
        LoadableSoundObj.CreateInstance(
          "Intro Music",
          null,
          SetIntro));
          
      res.Add(
        LoadableSoundObj.CreateInstance(
          "Loop Music",
          null,
          SetLoop));
      
      return res;
    }
    
    /// <summary>
    /// target must be a GameMusicIntroAndLoop; any other object makes the as-cast yield null and
    /// the assignment throw.
    /// </summary>
    private static void SetIntro(object target, SoundObj val) {
      (target as GameMusicIntroAndLoop).intro_ = val;
    }
    
    private static void SetLoop(object target, SoundObj val) {
      (target as GameMusicIntroAndLoop).loop_ = val;
    }
    
    internal override float getPlayTime() {
      // The loop's length is counted once, so a 5 second intro and a 20 second loop give 25.
      return intro_.getPlayTime() + loop_.getPlayTime();
    }
    
    internal override void play() {
      id_ = SoundMgr.Instance_.playMusic(intro_, loop_);
    }
    
    internal override void playOnce() {
      id_ = SoundMgr.Instance_.playMusic(intro_, loop_, false, 0, false);
    }

    internal override void stop(float fadeOutTime) {
      SoundMgr.Instance_.stopMusic(id_, fadeOutTime);
      id_ = null;
    }
    
    internal override bool isPlaying() {
      return SoundMgr.Instance_.isPlaying(id_);
    }
    
    internal override string getName() {
      return intro_.getName() + LOOP_SEPERATOR + loop_.getName();
    }
  }
}
