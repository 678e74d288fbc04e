/*
 * The kinds of texts a UI style gives its own look (and position or parent container) to.
 */
using Util;

namespace Ui {
  public sealed class TextType : CustomEnum<TextType>, IUiElementType {
    public static readonly TextType DEFAULT = new TextType("default");
    public static readonly TextType TITLE = new TextType("title");
    public static readonly TextType DESCRIPTION = new TextType("description");

    TextType(string name) : base(name) {}
  }
}
