/*
 * Arranges UI elements in a column inside a given box, top to bottom: the vertical twin of
 * LayoutHorizontal. Each element's minimum height is summed, the LayoutType splits the leftover
 * height into edge spacers, a between spacer and per-element heights, and each element gets,
 * through updateLayout, a box as wide as the allocated one centered on its slot. getMinDims
 * reports the smallest column that fits: all heights plus minimum spacers, with the width of the
 * widest element.
 */
using System.Collections.Generic;
using UnityEngine;

using Math;
using Util;

namespace Ui {
  public class LayoutVertical : Layout {
    private VerticalAlign align_;
    private LayoutType type_;
    private float spacer_;

    public LayoutVertical(VerticalAlign align, LayoutType type, float minSpacer) {
      align_ = align;
      type_ = type;
      spacer_ = minSpacer;
    }

    public override void layout(AABBox allocatedBounds, List<IUiElement> elements) {
      Vector2 pos = new Vector2(allocatedBounds.center_.x, allocatedBounds.t_);

      float remainingHeight = allocatedBounds.height_;
      float minHeight = 0.0f;
      List<float> minHeights = new List<float>();
      foreach (IUiElement elem in elements) {
        Vector2 dims = elem.getMinDims();
        minHeights.Add(dims.y);
        remainingHeight -= dims.y;
        minHeight += dims.y;
      }

      float topSpacer = type_.getEdgeSpacer(remainingHeight, spacer_, elements.Count,
                                            align_ == VerticalAlign.CENTER,
                                            align_ == VerticalAlign.TOP);
      float betweenSpacer = type_.getBetweenSpacer(remainingHeight, spacer_, elements.Count,
                                                   align_ == VerticalAlign.CENTER);
      float bottomSpacer = type_.getEdgeSpacer(remainingHeight, spacer_, elements.Count,
                                               align_ == VerticalAlign.CENTER,
                                               align_ == VerticalAlign.BOTTOM);

      float totalSpace = topSpacer + betweenSpacer * Mathf.Max(0, elements.Count - 1) + bottomSpacer;
      float totalElemSpace = remainingHeight - totalSpace;

      pos.y -= topSpacer;
      AABBox layoutDims = new AABBox(pos, new Vector2(allocatedBounds.width_ * 0.5f, 0.0f));
      for (int i = 0; i < elements.Count; ++i) {
        float height = type_.getElemSize(minHeights[i], minHeight, totalElemSpace, elements.Count);
        float halfHeight = height * 0.5f;

        pos.y -= halfHeight;
        layoutDims.moveTo(pos);
        layoutDims.height_ = height;
        elements[i].updateLayout(layoutDims);

        pos.y -= halfHeight + betweenSpacer;
      }
    }

    public override Vector2 getMinDims(List<IUiElement> elements) {
      Vector2 toRet = new Vector2(0.0f, 0.0f);
      foreach (IUiElement elem in elements) {
        Vector2 dims = elem.getMinDims();
        toRet.y += dims.y;
        toRet.x = Mathf.Max(toRet.x, dims.x);
      }

      if (elements.Count > 0) toRet.y += (elements.Count - 1) * spacer_;

      return toRet;
    }

    public override object Clone() {
      return new LayoutVertical(align_, type_, spacer_);
    }
  }
}
