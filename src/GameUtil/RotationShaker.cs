/*
 * Shakes an orientation (degrees) around a base angle: shake(magnitude) starts a shake of
 * shakeTime seconds that swings shakeCount half-waves to alternate sides, its amplitude falling
 * from magnitude to 0, so the orientation comes back to the base angle when the shake ends.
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
      float ratio = shakeTime_ > 0f ? time_ / shakeTime_ : 1f;
      offset_ = magnitude_ * (1f - ratio) * Mathf.Sin(Mathf.PI * shakeCount_ * ratio);
    }

    public float getOrientation() {
      return baseAngle_ + offset_;
    }
  }
}
