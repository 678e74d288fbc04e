/*
 * The look of a button: a background and a text style for each of its four faces, its default
 * size, the padding around its content and the scale of its hit area. Every face set it makes
 * comes out in the order its constructor takes them: up, pressed, hover, disabled.
 */
using UnityEngine;

using Collision;
using Gfx;
using Math;

namespace Ui {
  public class StyleButton {
    private StyleBg upBg_;
    private StyleText upText_;
    private StyleBg pressedBg_;
    private StyleText pressedText_;
    private StyleBg hoverBg_;
    private StyleText hoverText_;
    private StyleBg disabledBg_;
    private StyleText disabledText_;

    public readonly AABBox defaultSize_;
    public readonly float padding_;
    public readonly float clickScale_;
    public readonly bool hasBgs_;

    public StyleButton(StyleBg upBg, StyleText upText,
                       StyleBg pressedBg, StyleText pressedText,
                       StyleBg hoverBg, StyleText hoverText,
                       StyleBg disabledBg, StyleText disabledText,
                       AABBox defaultSize, float padding, float clickScale) {
      upBg_ = upBg;
      upText_ = upText;
      pressedBg_ = pressedBg;
      pressedText_ = pressedText;
      hoverBg_ = hoverBg;
      hoverText_ = hoverText;
      disabledBg_ = disabledBg;
      disabledText_ = disabledText;
      defaultSize_ = defaultSize;
      padding_ = padding;
      clickScale_ = clickScale;
      hasBgs_ = upBg != null;
    }

    public void createTextGraphics(string content, out Graphic up, out Graphic pressed,
                                   out Graphic hover, out Graphic disabled) {
      up = new Text(content, upText_);
      pressed = new Text(content, pressedText_);
      hover = new Text(content, hoverText_);
      disabled = new Text(content, disabledText_);
    }

    public void createBgs(AABBox bounds, out Graphic up, out Graphic pressed,
                          out Graphic hover, out Graphic disabled) {
      createBgs(bounds, out up, bounds, out pressed, bounds, out hover, bounds, out disabled);
    }

    /// <summary>
    /// The backgrounds cover the shape's bounds taken relative to its position.
    /// </summary>
    public void createBgs(CollisionShape shape, out Graphic up, out Graphic pressed,
                          out Graphic hover, out Graphic disabled) {
      AABBox bounds = shape.getBounds();
      bounds.move(-shape.getPosition());
      createBgs(bounds, out up, out pressed, out hover, out disabled);
    }

    public void createBgs(AABBox upBounds, out Graphic up, AABBox pressedBounds, out Graphic pressed,
                          AABBox hoverBounds, out Graphic hover,
                          AABBox disabledBounds, out Graphic disabled) {
      up = upBg_.createBg(upBounds);
      pressed = pressedBg_.createBg(pressedBounds);
      hover = hoverBg_.createBg(hoverBounds);
      disabled = disabledBg_.createBg(disabledBounds);
    }
  }
}
