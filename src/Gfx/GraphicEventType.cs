/*
 * Declares the graphic event kinds; their val_ indexes Graphic's per-event listener lists.
 */
using Util;

namespace Gfx {
public sealed class GraphicEventType : CustomEnum<GraphicEventType> {

  private GraphicEventType(string name) : base(name) {}

  public static readonly GraphicEventType HIT = new GraphicEventType("Hit");
  public static readonly GraphicEventType FINISHED = new GraphicEventType(null);
}

}
