/*
 * Where a text sits against its anchor point: a horizontal alignment, a vertical multiplier of the
 * half height (-1 bottom, 0 middle, 1 top) and the matching TextMeshPro alignment. getAnchorPos
 * gives the point of a box that a text with this alignment is placed at, and getPivot the same
 * point as a ratio of the text's own box.
 */
using UnityEngine;
using TMPro;

using Math;
using Util;

namespace Gfx {
  public class Alignment {
    public static readonly Alignment CENTER = new Alignment(HorizontalAlign.CENTER, 0f, TextAlignmentOptions.Center);
    public static readonly Alignment LEFT = new Alignment(HorizontalAlign.LEFT, 0f, TextAlignmentOptions.Left);
    public static readonly Alignment BOTTOM_LEFT = new Alignment(HorizontalAlign.LEFT, -1f, TextAlignmentOptions.BottomLeft);
    public static readonly Alignment BOTTOM_RIGHT = new Alignment(HorizontalAlign.RIGHT, -1f, TextAlignmentOptions.BottomRight);
    public static readonly Alignment TOP_RIGHT = new Alignment(HorizontalAlign.RIGHT, 1f, TextAlignmentOptions.TopRight);

    public readonly HorizontalAlign horzAlign_;
    public readonly float vertMult_;
    public readonly TextAlignmentOptions tmpAlignment_;

    Alignment(HorizontalAlign horzAlign, float vertMult, TextAlignmentOptions tmpAlignment) {
      horzAlign_ = horzAlign;
      vertMult_ = vertMult;
      tmpAlignment_ = tmpAlignment;
    }

    public bool isRight() {
      return tmpAlignment_.isRight();
    }

    // With a box centred at (10, 10) of size 4 x 2, BOTTOM_RIGHT gives (12, 9).
    public Vector2 getAnchorPos(AABBox bounds) {
      Vector2 pos = horzAlign_.getAlignedPos(bounds);
      pos.y += vertMult_ * bounds.height_ * 0.5f;
      return pos;
    }

    // BOTTOM_LEFT gives (0, 0), CENTER (0.5, 0.5), TOP_RIGHT (1, 1).
    public Vector2 getPivot() {
      return new Vector2((horzAlign_.mult_ + 1f) * 0.5f, (vertMult_ + 1f) * 0.5f);
    }
  }
}
