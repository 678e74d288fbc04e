/*
 * A whole UI look in one place: the window background, the transitions in and out, the window's
 * border and spacing, whether it darkens what lies behind it, the styles of its texts, buttons and
 * containers, the icons of its buttons, and where each kind of element sits and in which container.
 * Nothing reads a look back yet, so it keeps none of them.
 */
using System.Collections.Generic;

using Gfx;

namespace Ui {
  public class StyleUi {
    public StyleUi(StyleBg bg, StyleTransition transitionIn, StyleTransition transitionOut,
                   float border, float spacer, bool darkenBg,
                   Dictionary<TextType, StyleText> textStyles,
                   Dictionary<ButtonType, StyleButton> btnStyles,
                   Dictionary<ButtonType, Graphic> btnGfx,
                   Dictionary<ContainerType, StyleContainer> containerStyles,
                   Dictionary<IUiElementType, FxRelativePos> elementPositions,
                   Dictionary<IUiElementType, ContainerType> parentContainers) {
    }
  }
}
