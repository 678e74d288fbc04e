/*
 * Top, center and bottom alignment for a column layout: the vertical twin of Gfx.HorizontalAlign.
 */
using Util;

namespace Ui {
  public class VerticalAlign : CustomEnum<VerticalAlign> {
    public static readonly VerticalAlign TOP = new VerticalAlign("Top");
    public static readonly VerticalAlign CENTER = new VerticalAlign("Center");
    public static readonly VerticalAlign BOTTOM = new VerticalAlign("Bottom");

    VerticalAlign(string name) : base(name) {}
  }
}
