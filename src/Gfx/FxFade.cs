/*
 * Tweens the alpha of an IFadeable from a start value to a target value over a set time, shaped
 * by an ease function; the alpha twin of Util.FxScaleUniform. Instances come from Pool_ and go
 * back to it in free. When a new fade merges into a target, it takes over from the alpha the
 * target shows now and discards every other fade in the list.
 */
using System.Collections.Generic;

using Limbo;
using Math;
using Util;

namespace Gfx {
  public class FxFade : Fx<IFadeable> {
    public static FxFade CreateFxFade(float startAlpha, float targetAlpha, float animTime, IEase easeFunction) {
      FxFade fx = Pool_.create();
      fx.startAlpha_ = startAlpha;
      fx.targetAlpha_ = targetAlpha;
      fx.animTime_ = animTime;
      fx.currTime_ = 0f;
      fx.easeFunction_ = easeFunction;
      return fx;
    }

    private FxFade() { }

    public override void update(float elapsedTime) {
      currTime_ = MathUtil.MinCopy(currTime_ + elapsedTime, animTime_);
      float value = startAlpha_ + (targetAlpha_ - startAlpha_) * easeFunction_.getValue(currTime_ / animTime_);
      target_.setAlpha(value);
    }

    public override bool isFinished() {
      return currTime_ >= animTime_;
    }

    public override void finish() {
      currTime_ = animTime_;
    }

    public override List<Fx<IFadeable>> merge(List<Fx<IFadeable>> oEffects) {
      // Starts as far along as the target's current alpha already is, taking progress as linear
      // in alpha: fading 0 to 1 from a current 0.5 leaves half of animTime_.
      float currValue = target_.getAlpha();
      currTime_ = animTime_ - MathUtil.MinCopy((targetAlpha_ - currValue) / (targetAlpha_ - startAlpha_) * animTime_, animTime_);

      ListUtil.ClearAndFree(oEffects);
      oEffects.Add(this);
      return oEffects;
    }

    public override object Clone() {
      FxFade fade = CreateFxFade(startAlpha_, targetAlpha_, animTime_, easeFunction_);
      fade.currTime_ = currTime_;
      return fade;
    }

    public override void free() {
      Pool_.free(this);
    }

    private static readonly Pool<FxFade> Pool_ = PoolMgr.CreatePool(() => new FxFade(), 10, false);

    private float startAlpha_;
    private float targetAlpha_;
    private float animTime_;
    private float currTime_;
    private IEase easeFunction_;
  }
}
