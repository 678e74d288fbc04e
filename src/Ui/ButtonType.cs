/*
 * The kinds of buttons a UI style gives its own look (and position or parent container) to.
 */
using Util;

namespace Ui {
  public sealed class ButtonType : CustomEnum<ButtonType>, IUiElementType {
    public static readonly ButtonType ACCEPT = new ButtonType("accept");
    public static readonly ButtonType DEFAULT = new ButtonType("default");
    public static readonly ButtonType REJECT = new ButtonType("reject");
    public static readonly ButtonType CLOSE = new ButtonType("close");

    ButtonType(string name) : base(name) {}
  }
}
