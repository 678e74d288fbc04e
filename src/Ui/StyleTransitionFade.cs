/*
 * A UI transition that fades over a time along an ease curve.
 */
using Math;

namespace Ui {
  public class StyleTransitionFade : StyleTransition {
    public readonly IEase ease_;
    public readonly float time_;

    public StyleTransitionFade(IEase ease, float time) {
      ease_ = ease;
      time_ = time;
    }
  }
}
