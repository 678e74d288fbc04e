/*
 * Adapts any finishable object for limbo handling, passing finish state, finishing and freeing
 * straight through to it.
 */
namespace Limbo {
  using Util;

  internal class LimboFinisher : IFinishable, IUpdated, IFreeable {
    private IFinishable obj_;

    internal LimboFinisher(IFinishable obj) {
      obj_ = obj;
    }

    /// <summary>
    /// There is nothing to advance here; the finished state comes only from the wrapped object.
    /// </summary>
    public void update(float elapsedTime) {
      return;
    }

    public bool isFinished() {
      return obj_.isFinished();
    }

    public void finish() {
      obj_.finish();
    }

    public void free() {
      obj_.free();
    }
  }
}
