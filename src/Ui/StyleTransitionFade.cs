/*
 * A UI transition that fades over a time along an ease curve. Nothing plays a transition yet, so
 * it keeps neither.
 */
using Math;

namespace Ui {
  public class StyleTransitionFade : StyleTransition {
    public StyleTransitionFade(IEase ease, float time) {
    }
  }
}
