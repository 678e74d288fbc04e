/*
 * Holds objects on their way out of play until they are done. Each update advances every entry,
 * then frees and removes the entries that report finished. The send methods wrap fading or delayed
 * objects in helper entries, or free them at once when no time is left.
 */
namespace Limbo {
  using System.Collections.Generic;
  using Ui;
  using Util;

  public class LimboMgr {
    List<IFinishable> limboObjs_ = new List<IFinishable>();

    public LimboMgr() {
    }

    public void update(float elapsedTime) {
      int size = limboObjs_.Count;
      // Removal moves the last entry into slot i, so i stays put to process the moved entry and
      // size shrinks; list order is not kept.
      for (int i = 0; i < size;) {
        IFinishable obj = limboObjs_[i];
        obj.update(elapsedTime);
        if (obj.isFinished()) {
          obj.free();
          ListUtil.RemoveAtWithLastSwap(limboObjs_, i);
          --size;
        } else {
          ++i;
        }
      }
    }

    /// <summary>
    /// With finish true the object is forced to finish and is freed right away; it is kept only if
    /// it still reports unfinished.
    /// </summary>
    public void sendFinishable(IFinishable finishable, bool finish = true) {
      if (finish) {
        finishable.finish();
      }
      if (finishable.isFinished()) {
        finishable.free();
      } else {
        limboObjs_.Add(finishable);
      }
    }

    public void sendFadableObj(IFadeable fadable) {
      sendFadableObj(fadable, 1);
    }

    public void sendFadableObj(IFadeable fadable, float fadeTime) {
      if (fadeTime <= 0) {
        fadable.free();
      } else {
        LimboFader fader = new LimboFader(fadable, 0, fadeTime);
        limboObjs_.Add(fader);
      }
    }

    public void sendFadableUpdatedObj(IUpdatedFadable fadable) {
      sendFadableUpdatedObj(fadable, 1);
    }

    public void sendFadableUpdatedObj(IUpdatedFadable fadable, float fadeTime) {
      if (fadeTime <= 0) {
        fadable.free();
      } else {
        LimboUpdatedFader fader = new LimboUpdatedFader(fadable, 0, fadeTime);
        limboObjs_.Add(fader);
      }
    }

    public void delayFree(IFreeable freeableObj, float delay) {
      LimboDelayedFree delayedFree = new LimboDelayedFree(freeableObj, delay);
      limboObjs_.Add(delayedFree);
    }

    public void free() {
      ListUtil.ClearAndFree(limboObjs_);
    }
  }
}
