/*
 * A Graphic showing a string through a TextMeshPro component. The text lies in a box of the given
 * width and height whose pivot is the alignment's anchor, so the graphic's position is the point
 * the text is aligned to (the left middle for LEFT, the centre for CENTER). The layout is brought
 * up to date after every change, so the bounds, width_, height_ and getTextInfo describe the
 * current string at once. The case type of a style is applied to every string set.
 */
using UnityEngine;
using TMPro;

using Math;
using Ui;
using Util;

namespace Gfx {
  public class Text : Graphic {
    static readonly int CLIP_RECT_ID = Shader.PropertyToID("_ClipRect");

    TextMeshPro textMesh_;
    TextCaseType caseType_ = TextCaseType.NORMAL;

    public Text(string text, StyleText style) :
      this(text, style.font_, style.fontSize_, style.color_, style.alignment_, style.fontStyle_,
           style.width_, style.height_, style.worldspace_, style.wordWrap_) {
      caseType_ = style.caseType_;
      setText(text);
    }

    // A box without height: the text grows up and down from its anchor and wraps at width.
    public Text(string text, TMP_FontAsset font, int fontSize, Color color, Alignment alignment,
                FontStyles fontStyle, float width) :
      this(text, font, fontSize, color, alignment, fontStyle, width, 0f, false, true) { }

    // worldspace is kept by the style for a UI text kind that this TextMeshPro-only graphic does
    // not have; every text here lies in world space.
    public Text(string text, TMP_FontAsset font, int fontSize, Color color, Alignment alignment,
                FontStyles fontStyle, float width, float height, bool worldspace, bool wordWrap) {
      if (EditorUtilWrapper.IN_GAME_MODE) {
        GameObject gameObj = new GameObject("Text", typeof(TextMeshPro));
        textMesh_ = gameObj.GetComponent<TextMeshPro>();
        textMesh_.font = font;
        textMesh_.fontSize = fontSize;
        textMesh_.color = color;
        textMesh_.alignment = alignment.tmpAlignment_;
        textMesh_.fontStyle = fontStyle;
        textMesh_.enableWordWrapping = wordWrap;
        textMesh_.rectTransform.pivot = alignment.getPivot();
        textMesh_.rectTransform.sizeDelta = new Vector2(width, height);
        textMesh_.text = text;
        textMesh_.ForceMeshUpdate();
        setGameObject(gameObj);
      }
    }

    protected Text(Text o) : base(o) {
      caseType_ = o.caseType_;
      if (EditorUtilWrapper.IN_GAME_MODE) {
        textMesh_ = gameObj_.GetComponent<TextMeshPro>();
      }
    }

    public void setText(string text) {
      switch (caseType_) {
        case TextCaseType.ALL_CAP: text = text.ToUpperInvariant(); break;
        case TextCaseType.ALL_LOWERCASE: text = text.ToLowerInvariant(); break;
      }
      textMesh_.text = text;
      textMesh_.ForceMeshUpdate();
    }

    public string getText() {
      return textMesh_.text;
    }

    public TMP_TextInfo getTextInfo() {
      return textMesh_.textInfo;
    }

    public void setTextBounds(float width, float height) {
      textMesh_.rectTransform.sizeDelta = new Vector2(width, height);
      textMesh_.ForceMeshUpdate();
    }

    // Only the part of the text inside the box (world space) is drawn.
    public void setClipRect(AABBox clipRect) {
      textMesh_.GetComponent<Renderer>().material.SetVector(
          CLIP_RECT_ID, new Vector4(clipRect.l_, clipRect.b_, clipRect.r_, clipRect.t_));
    }

    public override object Clone() {
      return new Text(this);
    }
  }
}
