/*
 * A value of type T (float or Color) that moves from a start to an end value over a set time along
 * an ease curve. update advances the time; the current value is read through getValue or an
 * implicit conversion to T. resetProportional turns towards a new end from the current value,
 * taking the share of the given time that matches the share of the old span still to travel.
 */
using System;

using UnityEngine;

using Math;

namespace Ease {
  public class EasedValue<T> {
    static readonly Func<T, T, float, T> Lerp_;
    static readonly Func<T, T, float> Dist_;

    static EasedValue() {
      if (typeof(T) == typeof(float)) {
        Lerp_ = (Func<T, T, float, T>)(object)new Func<float, float, float, float>(
            (a, b, t) => a + (b - a) * t);
        Dist_ = (Func<T, T, float>)(object)new Func<float, float, float>((a, b) => Mathf.Abs(b - a));
      } else if (typeof(T) == typeof(Color)) {
        Lerp_ = (Func<T, T, float, T>)(object)new Func<Color, Color, float, Color>(
            (a, b, t) => a + (b - a) * t);
        Dist_ = (Func<T, T, float>)(object)new Func<Color, Color, float>(
            (a, b) => Mathf.Sqrt((b.r - a.r) * (b.r - a.r) + (b.g - a.g) * (b.g - a.g)
                + (b.b - a.b) * (b.b - a.b) + (b.a - a.a) * (b.a - a.a)));
      } else {
        throw new NotSupportedException("EasedValue of " + typeof(T).Name);
      }
    }

    T start_, end_, value_;
    float time_, totalTime_;
    IEase ease_;

    public EasedValue(T start, T end, float time, IEase ease) {
      ease_ = ease;
      reset(start, end, time);
    }

    void reset(T start, T end, float time) {
      start_ = start;
      end_ = end;
      value_ = start;
      totalTime_ = time;
      time_ = 0f;
      update(0f);
    }

    public void update(float elapsedTime) {
      time_ = Mathf.Min(time_ + elapsedTime, totalTime_);
      float ratio = totalTime_ > 0f ? time_ / totalTime_ : 1f;
      value_ = Lerp_(start_, end_, ease_.getValue(ratio));
    }

    // With an old span 0..1, a current value of 0.25 and a new end of 0, the turn back takes a
    // quarter of the given time; an empty old span takes the whole time.
    public void resetProportional(T end, float maxTime) {
      float span = Dist_(start_, end_);
      float ratio = span > 0f ? Mathf.Clamp01(Dist_(value_, end) / span) : 1f;
      reset(value_, end, maxTime * ratio);
    }

    public T getValue() {
      return value_;
    }

    public T getEnd() {
      return end_;
    }

    public static implicit operator T(EasedValue<T> v) {
      return v.value_;
    }
  }
}
