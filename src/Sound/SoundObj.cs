/*
 * A loaded sound: the AudioClip that LoadableSoundObj fills in, its play time and its name (the
 * clip's), by which music is told apart.
 */
using UnityEngine;

namespace Sound {
  public class SoundObj {
    public AudioClip snd_;

    public SoundObj() { }

    public float getPlayTime() {
      return snd_.length;
    }

    public string getName() {
      return snd_.name;
    }
  }
}
