/*
 * Keeps one shared player that loads a replay spacing and three song lists, then picks and plays
 * songs for menu, map and game contexts. Each play records the song's play index. A song that has
 * not played within the last minimumSongsBeforeReplay_ picks is ready, and ready songs are drawn
 * at random weighted by squared age. If none is ready, the oldest waiting song is picked. Survival
 * play runs a song once; update counts down to fade it out, then queues the next survival song.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Loading;
using Sound;
using Rand;
using Math;
using Util;

namespace Music {

public class GameMusicPlayer : LoadableDataObject {
  internal static readonly float MUSIC_FADE_OUT_TIME = 5f;
  /// <summary>
  /// This is a sentinel value: update counts down only positive timers.
  /// </summary>
  private static readonly float NO_QUEUED_SONG_TIME = -1f;
  private static readonly float QUEUED_SONG_DELAY = 2.5f;

  private int minimumSongsBeforeReplay_;
  private List<GameMusic> menuMusics_;
  private List<GameMusic> mapMusics_;
  private List<GameMusic> gameMusics_;

  private int nextIndex_;
  private GameMusic currMusic_;

  private static GameMusicPlayer InstanceRef_;
  public static GameMusicPlayer Instance_ {
    get {
      if (InstanceRef_ == null) {
        InstanceRef_ = new GameMusicPlayer();
      }
      return InstanceRef_;
    }
  }
  // Loadable subclasses don't reset when starting Play Mode, but Instance is 
  // mostly alive so we can reset it here.
  [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
  static void ExpPlayModeResetStatics() {
    InstanceRef_ = null;
  }

  private static List<Loadable> GetLoadables() {
    var loadables = new List<Loadable>();
    // The list setters read minimumSongsBeforeReplay_, so it needs to be set before the lists
    // load; the default is 5.
    loadables.Add(LoadableInt.CreateInstance(
        "SongsBeforeReplay", 5, SetMinimumSongsBeforeReplay));
    loadables.Add(LoadableList.CreateInstance<GameMusic>("MenuMusics", null,
        SetMenuMusics));
    loadables.Add(LoadableList.CreateInstance<GameMusic>("MapMusics", null,
        SetMapMusics));
    loadables.Add(LoadableList.CreateInstance<GameMusic>("GameMusics", null,
        SetGameMusics));
    return loadables;
  }

  private static void SetMinimumSongsBeforeReplay(object target, int val) {Instance_.minimumSongsBeforeReplay_ = val;}
  private static void SetMenuMusics(object target, List<GameMusic> val) {
    Instance_.menuMusics_ = val;
    // Seeding at -minimum makes every song ready at start, e.g. -5 with nextIndex_ 0 gives age 5,
    // which meets a minimum of 5.
    foreach (var music in val) {Instance_.indexSinceLastPlayed_[music.getName()] = -Instance_.minimumSongsBeforeReplay_;}
  }
  private static void SetMapMusics(object target, List<GameMusic> val) {
    Instance_.mapMusics_ = val;
    foreach (var music in val) {Instance_.indexSinceLastPlayed_[music.getName()] = -Instance_.minimumSongsBeforeReplay_;}
  }
  private static void SetGameMusics(object target, List<GameMusic> val) {
    Instance_.gameMusics_ = val;
    foreach (var music in val) {Instance_.indexSinceLastPlayed_[music.getName()] = -Instance_.minimumSongsBeforeReplay_;}
  }

  private float timeUntilNextSong_ = NO_QUEUED_SONG_TIME;
  private float timeUntilStopSong_ = NO_QUEUED_SONG_TIME;
  private Dictionary<String, int> indexSinceLastPlayed_ = new Dictionary<String, int>();

  private GameMusicPlayer() {}

  public void playMenuMusic() {
    GameMusic nextSong = SelectNextMusic(menuMusics_);
    playMusic(nextSong);
  }
  public void playMapMusic() {
    GameMusic nextSong = SelectNextMusic(mapMusics_);
    playMusic(nextSong);
  }
  public void playGameMusic() {
    GameMusic nextSong = SelectNextMusic(gameMusics_);
    playMusic(nextSong);
  }
  public void playSurvivalMusic() {
    GameMusic nextSong = SelectNextMusic(gameMusics_);
    playMusicOnce(nextSong);
  }

  /// <summary>
  /// The list must be non-empty, and every song name must already be a key in
  /// indexSinceLastPlayed_, or the dictionary indexer throws.
  /// </summary>
  private GameMusic SelectNextMusic(List<GameMusic> potentialSelections) {
    GameMusic res = potentialSelections[0];
    var waitList = new List<GameMusic>();
    var readyList = new List<GameMusic>();
    foreach (var currMusic in potentialSelections) {
      // Age is the number of plays since this song was last played.
      if (nextIndex_ - indexSinceLastPlayed_[currMusic.getName()] >= minimumSongsBeforeReplay_) {
        readyList.Add(currMusic);
      } else {
        waitList.Add(currMusic);
      }
    }

    if (readyList.Count == 0) {
      // If no songs are ready, get the least recent song with ties broken randomly. We're done.
      res = waitList[0];
      int bestTime = nextIndex_ - indexSinceLastPlayed_[res.getName()];
      int numWaiting = waitList.Count;
      var bestSelections = new List<GameMusic>();
      bestSelections.Add(res);
      for (int i = 1; i < numWaiting; ++i) {
        var currMusic = waitList[i];
        int currTime = nextIndex_ - indexSinceLastPlayed_[currMusic.getName()];
        if (currTime > bestTime) {
          bestTime = currTime;
          res = currMusic;
          bestSelections.Clear();
          bestSelections.Add(res);
        } else if (currTime == bestTime) {
          bestSelections.Add(currMusic); // Keep track of ties for random tie breaks.
        }
      }
      // A random pick among the equally oldest songs breaks ties.
      res = bestSelections[RandomMgr.Instance_.randInt(bestSelections.Count)];
    } else {
      // Now we choose the ready song with preference towards old songs, but with a chance that the 
      // others will be chosen.
      int totalWeight = 0;
      // Squared ages make older songs far likelier, e.g. ages 5 and 10 give weights 25 and 100.
      foreach (var currMusic in readyList) {
        int time = (nextIndex_ - indexSinceLastPlayed_[currMusic.getName()]);
        totalWeight += time * time;
      }
      int randWeight = RandomMgr.Instance_.randInt(totalWeight);
      // The random value is walked down by each weight in turn until it reaches zero, and the song
      // that takes it there is picked.
      foreach (var currMusic in readyList) {
        // We'll just do subtraction to get through all elements for now.
        int time = (nextIndex_ - indexSinceLastPlayed_[currMusic.getName()]);
        randWeight -= time * time;
        if (randWeight <= 0) {
          res = currMusic;
          break;
        }
      }
    }
    return res;
  }

  private void playMusic(GameMusic music) {
    clearCurrentMusic();
    ageOtherMusic(music);
    music.play();
    currMusic_ = music;
  }
  private void playMusicOnce(GameMusic music) {
    clearCurrentMusic();
    ageOtherMusic(music);
    music.playOnce();
    // Started playing it, now we need to queue up the switch after it.
    timeUntilStopSong_ = music.getPlayTime() - MUSIC_FADE_OUT_TIME;
    currMusic_ = music;
  }

  private void clearCurrentMusic() {
    // Stop current music.
    if (currMusic_ != null) {
      currMusic_.stop(SoundMgr.MUSIC_FADE_OUT_TIME);
    }
    // Clearing both timers means any new play cancels a pending survival stop or queued song.
    timeUntilNextSong_ = NO_QUEUED_SONG_TIME;
    timeUntilStopSong_ = NO_QUEUED_SONG_TIME;
  }

  private void ageOtherMusic(GameMusic music) {
    // The chosen song's age restarts at the current index, and the increment ages every other song
    // by one.
    indexSinceLastPlayed_[music.getName()] = nextIndex_;
    // Increment overall song count for every song, early replays too, so the others keep aging.
    ++nextIndex_;
  }

  public void update(float elapsedTime) {
    // When the queued delay runs out, the next survival song starts.
    if (timeUntilNextSong_ > 0) {
      timeUntilNextSong_ -= elapsedTime;
      if (timeUntilNextSong_ <= 0) {
        timeUntilNextSong_ = NO_QUEUED_SONG_TIME;
        playSurvivalMusic();
      }
    }
    if (timeUntilStopSong_ > 0) {
      timeUntilStopSong_ -= elapsedTime;
      if (timeUntilStopSong_ <= 0) {
        timeUntilStopSong_ = NO_QUEUED_SONG_TIME;
        // This only matters for survival mode.
        if (currMusic_ != null) {
          currMusic_.stop(MUSIC_FADE_OUT_TIME);
          // The next song is queued for 2.5 + 5 = 7.5 s, so it starts 2.5 s after the fade ends.
          timeUntilNextSong_ = QUEUED_SONG_DELAY + MUSIC_FADE_OUT_TIME;
        }
      }
    }
  }
}

}  // namespace Music
