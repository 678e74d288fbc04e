// Part of the Unity stand-in: an immediate-mode GUI style. CalcSize uses a fixed advance: each character is
// 0.5 * fontSize wide (fontSize 12 when 0), the line 1.2 * fontSize high.
namespace UnityEngine
{
    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            fixedWidth = other.fixedWidth;
            alignment = other.alignment;
            contentOffset = other.contentOffset;
        }

        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float fixedWidth { get; set; }
        public TextAnchor alignment { get; set; }
        public Vector2 contentOffset { get; set; }

        public Vector2 CalcSize(GUIContent content)
        {
            float size = fontSize > 0 ? fontSize : 12f;
            int chars = content == null || content.text == null ? 0 : content.text.Length;
            return new Vector2(fixedWidth > 0f ? fixedWidth : chars * 0.5f * size, 1.2f * size);
        }
    }
}
