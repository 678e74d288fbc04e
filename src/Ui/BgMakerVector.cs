/*
 * Makes background graphics as flat vector boxes with an outline colour and width and a fill
 * colour.
 */
using UnityEngine;

using Gfx;
using Math;

namespace Ui {
  public class BgMakerVector {
    private Color outline_;
    private float outlineWidth_;
    private Color fill_;

    public BgMakerVector(Color outline, float outlineWidth, Color fill) {
      outline_ = outline;
      outlineWidth_ = outlineWidth;
      fill_ = fill;
    }

    /// <summary>
    /// The box is drawn where it lies, relative to the owner's position.
    /// </summary>
    public Graphic createBg(AABBox bounds) {
      return new VectorArt(bounds.l_, bounds.r_, bounds.b_, bounds.t_, outline_, outlineWidth_, fill_);
    }
  }
}
