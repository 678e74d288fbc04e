/*
 * How a layout shares the room left over after every element's minimum size. BETWEEN puts the
 * room between the elements and none at the edges (a lone element goes where its alignment puts
 * it); AROUND gives every element the same room on both sides, so the edges get half a gap. Gaps
 * never go below the layout's minimum spacer; what the spacers leave (or lack, when the elements
 * do not fit) is shared among the elements in proportion to their minimum sizes.
 */
using Util;

namespace Ui {
  public sealed class LayoutType : CustomEnum<LayoutType> {
    public static readonly LayoutType BETWEEN = new LayoutType("Between", false);
    public static readonly LayoutType AROUND = new LayoutType("Around", true);

    readonly bool around_;

    LayoutType(string name, bool around) : base(name) {
      around_ = around;
    }

    public float getEdgeSpacer(float remainingWidth, float minSpacer, int count, bool centered,
                               bool alignedToThisEdge) {
      float room = remainingWidth > 0f ? remainingWidth : 0f;
      if (around_) {
        return count > 0 ? room / (2 * count) : room * 0.5f;
      }
      if (count > 1) {
        return 0f;
      }
      if (centered) {
        return room * 0.5f;
      }
      return alignedToThisEdge ? 0f : room;
    }

    public float getBetweenSpacer(float remainingWidth, float minSpacer, int count, bool centered) {
      if (count <= 1) {
        return 0f;
      }
      float spacer = around_ ? remainingWidth / count : remainingWidth / (count - 1);
      return spacer > minSpacer ? spacer : minSpacer;
    }

    public float getElemSize(float elemMin, float totalMin, float extraSpace, int count) {
      if (totalMin > 0f) {
        return elemMin + extraSpace * elemMin / totalMin;
      }
      return count > 0 ? elemMin + extraSpace / count : elemMin;
    }
  }
}
