/*
 * The look of a text field: its hint, the styles of hint and typed text, the cursor graphic and
 * blink speed, the selection colour, an optional background, its default size, how far clicks
 * around it still focus it, the most characters it takes (0 or less: no limit) and how far its
 * clip rectangle reaches past the field. The text sits at its alignment's anchor in the field.
 */
using UnityEngine;

using Gfx;
using Math;

namespace Ui {
  public class StyleTextField {
    public readonly string hintTxt_;
    public readonly StyleText hintStyle_;
    public readonly StyleText textStyle_;
    public readonly Graphic cursorGfx_;
    public readonly float cursorBlinkSpd_;
    public readonly Color highlightColor_;
    public readonly StyleBg bgStyle_;
    public readonly Vector2 fieldDims_;
    public readonly float interactionDialate_;
    public readonly int maxCharCount_;
    public readonly float clipRectScale_;

    /// <summary>
    /// Takes the cursor graphic and nulls the caller's reference; nothing reads the flag.
    /// </summary>
    public StyleTextField(string hintTxt, StyleText hintStyle, StyleText textStyle,
                          ref Graphic cursorGfx, float cursorBlinkSpd, Color highlightColor,
                          StyleBg bgStyle, Vector2 fieldDims, float interactionDialate,
                          int maxCharCount, bool unused, float clipRectScale) {
      hintTxt_ = hintTxt;
      hintStyle_ = hintStyle;
      textStyle_ = textStyle;
      cursorGfx_ = cursorGfx;
      cursorGfx = null;
      cursorBlinkSpd_ = cursorBlinkSpd;
      highlightColor_ = highlightColor;
      bgStyle_ = bgStyle;
      fieldDims_ = fieldDims;
      interactionDialate_ = interactionDialate;
      maxCharCount_ = maxCharCount;
      clipRectScale_ = clipRectScale;
    }

    public Vector2 getAnchoredHintPosition(AABBox bounds) {
      return hintStyle_.alignment_.getAnchorPos(bounds);
    }

    public Vector2 getAnchoredTextPosition(AABBox bounds) {
      return textStyle_.alignment_.getAnchorPos(bounds);
    }

    /// <summary>
    /// The field's bounds seen from the text's anchor, the space the text's characters lie in.
    /// </summary>
    public AABBox getAnchoredBounds(AABBox bounds) {
      bounds.move(-textStyle_.alignment_.getAnchorPos(bounds));
      return bounds;
    }
  }
}
