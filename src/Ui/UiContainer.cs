/*
 * A UI element that groups child elements, hands their layout to the style's child layout and adds
 * a uniform border around them. Its own position is used only to shift children by the same delta
 * and to place an empty container's bounds.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using Util;
using Math;

namespace Ui {
  public class UiContainer : Affectable<UiContainer>, IUiElement, IBounded, System.ICloneable {
    private IBounded parent_;
    private StyleContainer style_;
    private Vector2 pos_;

    public UiContainer(StyleContainer style, params IUiElement[] children)
      : this(style, (IList<IUiElement>)children)
    { }

    private List<IUiElement> children_ = new List<IUiElement>();

    public UiContainer(StyleContainer style, IList<IUiElement> children) {
      style_  = style;
      pos_    = Vector2Util.ZERO;

      children_.AddRange(children);
    }

    public void addChild(IUiElement child) {
      children_.Add(child);
    }

    /// <summary>
    /// Bounds are the union of every child's bounds; with no children, a zero-size box at pos_ is
    /// returned.
    /// </summary>
    public AABBox getBounds() {
      if (children_.Count > 0) {
        AABBox output = children_[0].getBounds();
        int n = children_.Count;
        for (int i = 1; i < n; ++i) {
          output.merge(children_[i].getBounds());
        }
        return output;
      }
      return new AABBox(pos_, Vector2Util.ZERO);
    }

    public Vector2 getMinDims() {
      Vector2 dims = style_.childLayout_.getMinDims(children_);

      dims.x += 2.0f * style_.border_;
      dims.y += 2.0f * style_.border_;

      // Example: a layout minimum of 100x40 with border 5 gives 110x50, and a style minimum of
      // 120x0 raises that to 120x50.
      dims.x = Mathf.Max(dims.x, style_.minDims_.x);
      dims.y = Mathf.Max(dims.y, style_.minDims_.y);

      return dims;
    }

    public void updateLayout(AABBox allocatedBounds) {
      // Eroding by the border matches the two borders added in getMinDims, so children are laid
      // out only inside them.
      allocatedBounds.erode(style_.border_);
      style_.childLayout_.layout(allocatedBounds, children_);
    }

    public void move(Vector2 dist) {
      pos_ += dist;
      foreach (IUiElement elem in children_) {
        elem.move(dist);
      }
    }

    public void moveTo(Vector2 pos) {
      move(pos - pos_);
    }

    public Vector2 getPosition() {
      return pos_;
    }
  }
}
