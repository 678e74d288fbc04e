/*
 * Fades the whole screen to black and back through a black box in SceneMgr's cover scene, which is
 * drawn over every viewport. The cover starts opaque (faded out). fadeOut and fadeIn set the alpha
 * the cover moves to, at a rate that crosses the whole range in the given time; update moves it.
 * Calling a fade again while it runs keeps it going, so callers may ask every frame.
 */
using UnityEngine;

using Gfx;
using Math;
using Util;

namespace Scene {
  public class TransitionMgr {
    public const float DEFAULT_FADE_TIME = 0.5f;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void ExpPlayModeResetStatics() {
      InstanceRef_ = null;
    }

    static TransitionMgr InstanceRef_ = null;
    public static TransitionMgr Instance_ {
      get {
        if (InstanceRef_ == null) {
          InstanceRef_ = new TransitionMgr();
        }
        return InstanceRef_;
      }
    }

    GraphicSceneObject cover_;
    float alpha_ = 1f;
    float targetAlpha_ = 1f;
    float fadeTime_ = DEFAULT_FADE_TIME;

    TransitionMgr() { }

    public void fadeIn() {
      fadeIn(DEFAULT_FADE_TIME);
    }

    public void fadeIn(float fadeTime) {
      fadeTo(0f, fadeTime);
    }

    public void fadeOut() {
      fadeTo(1f, DEFAULT_FADE_TIME);
    }

    // True once the cover is opaque and no fade in has been asked for.
    public bool isFadedOut() {
      return alpha_ >= 1f && targetAlpha_ >= 1f;
    }

    public void update(float elapsedTime) {
      if (alpha_ != targetAlpha_) {
        float step = elapsedTime / fadeTime_;
        alpha_ = alpha_ < targetAlpha_ ? Mathf.Min(alpha_ + step, targetAlpha_) : Mathf.Max(alpha_ - step, targetAlpha_);
        getCover().setAlpha(alpha_);
      }
    }

    void fadeTo(float alpha, float fadeTime) {
      targetAlpha_ = alpha;
      fadeTime_ = fadeTime;
      getCover().setAlpha(alpha_);
    }

    GraphicSceneObject getCover() {
      if (cover_ == null) {
        Graphic art = createCoverArt(SceneMgr.Instance_.getCoverDims());
        cover_ = new GraphicSceneObject(ref art, SceneType.OVERLAY, ZGroup.OVERLAY);
        SceneMgr.Instance_.addCoverObject(cover_);
        SceneMgr.Instance_.addCoverResizeListener(onCoverResize);
      }
      return cover_;
    }

    void onCoverResize(AABBoxInt dims, bool triggered) {
      Graphic art = createCoverArt(dims);
      cover_.setGraphic(ref art);
    }

    static Graphic createCoverArt(AABBoxInt dims) {
      return new VectorArt(dims.toFloat(), ColorUtil.CLEAR, 0f, ColorUtil.BLACK);
    }
  }
}
