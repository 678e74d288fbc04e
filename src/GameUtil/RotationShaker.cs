/*
 * Shakes an orientation (degrees) around a base angle: shake(magnitude) starts a shake of
 * shakeTime seconds that turns shakeCount times to alternate sides (PositionShaker.Amplitude), its
 * amplitude falling from magnitude to 0, so the orientation is back at the base angle at the end.
 */
using UnityEngine;

namespace GameUtil {
  public class RotationShaker {
    float baseAngle_;
    float offset_;
    float magnitude_;
    float shakeTime_;
    int shakeCount_;
    float time_;

    public RotationShaker(float baseAngleDeg, float shakeTime, int shakeCount) {
      baseAngle_ = baseAngleDeg;
      shakeTime_ = shakeTime;
      shakeCount_ = shakeCount;
      time_ = shakeTime;
    }

    public void shake(float magnitude) {
      magnitude_ = magnitude;
      time_ = 0f;
    }

    public void update(float elapsedTime) {
      time_ = Mathf.Min(time_ + elapsedTime, shakeTime_);
      offset_ = magnitude_ * PositionShaker.Amplitude(time_, shakeTime_, shakeCount_);
    }

    public float getOrientation() {
      return baseAngle_ + offset_;
    }
  }
}
