/*
 * Defines left, center and right alignment as a multiplier of a box's half width.
 */
using UnityEngine;

using Util;
using Math;

namespace Gfx {
  public class HorizontalAlign : CustomEnum<HorizontalAlign> {
    public static readonly HorizontalAlign LEFT = new HorizontalAlign("Left", -1f);
    public static readonly HorizontalAlign CENTER = new HorizontalAlign("Center", 0f);
    public static readonly HorizontalAlign RIGHT = new HorizontalAlign("Right", 1f);

    public readonly float mult_;

    HorizontalAlign(string name,
                    float mult) : base(name) {
      mult_ = mult;
    }
    public Vector2 getAlignedPos(AABBox bounds) {
      // With center x 10 and width 4, LEFT gives x 8 and RIGHT gives x 12; y stays at the center.
      Vector2 pos = bounds.center_;
      pos.x += mult_ * bounds.width_ * 0.5f;
      return pos;
    }
  }
}
