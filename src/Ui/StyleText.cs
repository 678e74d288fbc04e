/*
 * The look of a text: font, size, colour, alignment in its text box, font style, box size and the
 * remaining TextMeshPro settings. Gfx.Text builds itself from it, and a text field reads its
 * alignment to place the text and the cursor.
 */
using UnityEngine;
using TMPro;

using Gfx;

namespace Ui {
  public class StyleText {
    public readonly TMP_FontAsset font_;
    public readonly int fontSize_;
    public readonly Color color_;
    public readonly Alignment alignment_;
    public readonly FontStyles fontStyle_;
    public readonly float width_;
    public readonly float height_;
    public readonly bool worldspace_;
    public readonly bool wordWrap_;
    public readonly Vector2 offset_;
    public readonly TextCaseType caseType_;

    public StyleText(TMP_FontAsset font, int fontSize, Color color)
      : this(font, fontSize, color, Alignment.CENTER, FontStyles.Normal, 200, 50, false, true,
             new Vector2(), TextCaseType.NORMAL, null) {
    }

    /// <summary>
    /// The last argument is passed as null by every caller and nothing reads it.
    /// </summary>
    public StyleText(TMP_FontAsset font, int fontSize, Color color, Alignment alignment,
                     FontStyles fontStyle, float width, float height, bool worldspace,
                     bool wordWrap, Vector2 offset, TextCaseType caseType, object unused) {
      font_ = font;
      fontSize_ = fontSize;
      color_ = color;
      alignment_ = alignment;
      fontStyle_ = fontStyle;
      width_ = width;
      height_ = height;
      worldspace_ = worldspace;
      wordWrap_ = wordWrap;
      offset_ = offset;
      caseType_ = caseType;
    }
  }
}
