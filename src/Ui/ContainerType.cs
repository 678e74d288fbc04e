/*
 * The kinds of containers a UI style gives its own look (and position or parent container) to.
 */
using Util;

namespace Ui {
  public sealed class ContainerType : CustomEnum<ContainerType>, IUiElementType {
    public static readonly ContainerType MAIN = new ContainerType("main");
    public static readonly ContainerType CONTENT = new ContainerType("content");
    public static readonly ContainerType BUTTONS = new ContainerType("buttons");

    ContainerType(string name) : base(name) {}
  }
}
