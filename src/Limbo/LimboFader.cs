/*
 * Drives a fadeable object's alpha over a timed fade and frees the object when released.
 */
namespace Limbo {
  using Util;
  using Ui;

  internal class LimboFader : IFinishable, IUpdated, IFreeable {
    private IFadeable obj_;
    private float startAlpha_;
    private float fadeOutTime_;
    private float fadeInTime_;
    private float currTime_;

    internal LimboFader(IFadeable obj, float fadeInTime, float fadeOutTime) {
      obj_ = obj;
      startAlpha_ = obj.getAlpha();
      fadeInTime_ = fadeInTime;
      fadeOutTime_  = fadeOutTime;
      currTime_ = fadeInTime + fadeOutTime;
      if (fadeInTime > 0) {
        obj.setAlpha(0);
      }
    }

    public void update(float elapsedTime) {
      currTime_ -= elapsedTime;
      if (currTime_ <= 0) {
        obj_.setAlpha(0);
        return;
      }
      float currAlpha;
      // currTime_ counts down. While it is above fadeInTime_, alpha falls linearly from
      // startAlpha_ to 0; during the last fadeInTime_ seconds it rises from 0 toward startAlpha_.
      // With fadeInTime_ 0 this branch is never taken, so no division by zero occurs. Example with
      // fade-in 0, fade-out 1 and start alpha 0.8: after 0.25 s, currTime_ is 0.75 and alpha is
      // 0.6.
      if (currTime_ < fadeInTime_) {
        currAlpha = startAlpha_ * (1 - (currTime_ / fadeInTime_));
      } else {
        currAlpha = startAlpha_ * (currTime_ - fadeInTime_) / fadeOutTime_;
      }
      obj_.setAlpha(currAlpha);
    }

    public bool isFinished() {
      return currTime_ <= 0;
    }

    public void finish() {
      currTime_ = 0;
    }

    public void free() {
      obj_.free();
    }
  }
}
