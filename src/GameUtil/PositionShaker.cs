/*
 * Shakes a position around a base point. shake(magnitude) starts a shake of shakeTime seconds that
 * throws the position shakeCount times to alternate sides along a random direction (each throw
 * held for an equal share of the time, so any frame rate sees it), its amplitude falling from
 * magnitude to 0 over the shake, so the position comes back to rest on the base point at the end.
 * moveTo changes the base point without disturbing a running shake.
 */
using UnityEngine;

using Rand;
using Util;

namespace GameUtil {
  public class PositionShaker : IFinishable {
    Vector2 basePos_;
    Vector2 offset_;
    Vector2 dir_;
    float magnitude_;
    float shakeTime_;
    int shakeCount_;
    float time_;

    public PositionShaker(Vector2 basePos, float shakeTime, int shakeCount) {
      basePos_ = basePos;
      shakeTime_ = shakeTime;
      shakeCount_ = shakeCount;
      time_ = shakeTime;
    }

    public void shake(float magnitude) {
      float angle = RandomMgr.Instance_.randFloat(0f, 360f) * Mathf.Deg2Rad;
      dir_ = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
      magnitude_ = magnitude;
      time_ = 0f;
    }

    public void update(float elapsedTime) {
      time_ = Mathf.Min(time_ + elapsedTime, shakeTime_);
      offset_ = dir_ * (magnitude_ * Amplitude(time_, shakeTime_, shakeCount_));
    }

    // The share of the magnitude at time of a shake: 1 - time/shakeTime, positive in the first
    // throw and changing side with each of the shakeCount throws.
    internal static float Amplitude(float time, float shakeTime, int shakeCount) {
      float ratio = shakeTime > 0f ? time / shakeTime : 1f;
      return (1f - ratio) * (((int)(ratio * shakeCount)) % 2 == 0 ? 1f : -1f);
    }

    public Vector2 getPosition() {
      return basePos_ + offset_;
    }

    public Vector2 getOffset() {
      return offset_;
    }

    public void moveTo(Vector2 pos) {
      basePos_ = pos;
    }

    public bool isFinished() {
      return time_ >= shakeTime_;
    }

    // A shake dies down by itself within shakeTime, so finishing lets it run out.
    public void finish() {
    }

    public void free() {
    }
  }
}
