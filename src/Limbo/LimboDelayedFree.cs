/*
 * Frees a wrapped object once a countdown of elapsed time runs out, then clears the reference so a
 * later free call does nothing.
 */
namespace Limbo {
  using Util;

  internal class LimboDelayedFree : IFinishable, IUpdated, IFreeable {
    private IFreeable obj_;
    private float delay_;

    internal LimboDelayedFree(IFreeable obj, float delay) {
      obj_ = obj;
      delay_ = delay;
    }

    public void update(float elapsedTime) {
      delay_ -= elapsedTime;
      if (delay_ <= 0) {
        obj_.free();
        obj_ = null;
      }
    }

    public bool isFinished() {
      return delay_ <= 0;
    }

    public void finish() {
      // Only zeroes the delay; the object itself is freed by the next update or free call.
      delay_ = 0;
    }

    public void free() {
      if (obj_ != null) {
        obj_.free();
      }
    }
  }
}
