/*
 * The named ease curves used across the game, each an IEase mapping a time ratio in [0, 1] to a
 * progress ratio (0 at the start, 1 at the end), and easeTo, which limits a step by an eased ratio.
 */
using System;

using UnityEngine;

using Math;

namespace Ease {
  public static class EaseLibrary {
    // Starts slowly and speeds up: t^2.
    public static readonly IEase SMOOTH_START_2 = new EaseFunction(t => t * t);
    // Starts and stops slowly: blends t^2 into 1 - (1 - t)^2 by t.
    public static readonly IEase SMOOTH_START_STOP_2 = new EaseFunction(
        t => t * t + (1f - (1f - t) * (1f - t) - t * t) * t);
    // Reaches the end quickly and bounces back on it with shrinking hops.
    public static readonly IEase BOUNCE = new EaseFunction(Bounce);

    // Returns how far one may move this step: the full step scaled by the eased ratio, never past
    // the remaining distance.
    public static float easeTo(float step, float remainingDist, IEase ease, float ratio) {
      return Mathf.Min(step * ease.getValue(ratio), remainingDist);
    }

    static float Bounce(float t) {
      const float n = 7.5625f;
      const float d = 2.75f;
      if (t < 1f / d) {
        return n * t * t;
      } else if (t < 2f / d) {
        t -= 1.5f / d;
        return n * t * t + 0.75f;
      } else if (t < 2.5f / d) {
        t -= 2.25f / d;
        return n * t * t + 0.9375f;
      }
      t -= 2.625f / d;
      return n * t * t + 0.984375f;
    }

    class EaseFunction : IEase {
      readonly Func<float, float> func_;
      internal EaseFunction(Func<float, float> func) {
        func_ = func;
      }
      // Ratios are clamped to [0, 1], so an overdue tween rests at its end value.
      public float getValue(float ratio) {
        return func_(Mathf.Clamp01(ratio));
      }
    }
  }
}
