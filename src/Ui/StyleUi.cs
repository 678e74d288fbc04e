/*
 * A whole UI look in one place: the window background, the transitions in and out, the window's
 * border and spacing, whether it darkens what lies behind it, the styles of its texts, buttons and
 * containers, the icons of its buttons, and where each kind of element sits and in which container.
 */
using System.Collections.Generic;

using Gfx;

namespace Ui {
  public class StyleUi {
    public readonly StyleBg bg_;
    public readonly StyleTransition transitionIn_;
    public readonly StyleTransition transitionOut_;
    public readonly float border_;
    public readonly float spacer_;
    public readonly bool darkenBg_;
    public readonly Dictionary<TextType, StyleText> textStyles_;
    public readonly Dictionary<ButtonType, StyleButton> btnStyles_;
    public readonly Dictionary<ButtonType, Graphic> btnGfx_;
    public readonly Dictionary<ContainerType, StyleContainer> containerStyles_;
    public readonly Dictionary<IUiElementType, FxRelativePos> elementPositions_;
    public readonly Dictionary<IUiElementType, ContainerType> parentContainers_;

    public StyleUi(StyleBg bg, StyleTransition transitionIn, StyleTransition transitionOut,
                   float border, float spacer, bool darkenBg,
                   Dictionary<TextType, StyleText> textStyles,
                   Dictionary<ButtonType, StyleButton> btnStyles,
                   Dictionary<ButtonType, Graphic> btnGfx,
                   Dictionary<ContainerType, StyleContainer> containerStyles,
                   Dictionary<IUiElementType, FxRelativePos> elementPositions,
                   Dictionary<IUiElementType, ContainerType> parentContainers) {
      bg_ = bg;
      transitionIn_ = transitionIn;
      transitionOut_ = transitionOut;
      border_ = border;
      spacer_ = spacer;
      darkenBg_ = darkenBg;
      textStyles_ = textStyles;
      btnStyles_ = btnStyles;
      btnGfx_ = btnGfx;
      containerStyles_ = containerStyles;
      elementPositions_ = elementPositions;
      parentContainers_ = parentContainers;
    }
  }
}
