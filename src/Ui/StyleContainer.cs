/*
 * The look of a UI container: the layout of its children, the border kept inside its edges and
 * its minimum size.
 */
using UnityEngine;

namespace Ui {
  public class StyleContainer {
    public readonly Layout childLayout_;
    public readonly float border_;
    public readonly Vector2 minDims_;

    public StyleContainer(Layout childLayout, float border, Vector2 minDims = default(Vector2)) {
      childLayout_ = childLayout;
      border_ = border;
      minDims_ = minDims;
    }
  }
}
