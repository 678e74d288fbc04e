// Part of the Unity stand-in: TextMeshPro's world-space text, laid out with a fixed-advance model instead of font
// metrics: every character (spaces included) is 0.5 * fontSize wide and every line 1.2 * fontSize high, from
// descender to ascender. Lines break at '\n' and, with word wrapping on and a box width, after the last space that
// keeps the line within the width. The box is the RectTransform's (sizeDelta, pivot); the alignment places each line
// horizontally and the block of lines vertically in it (top, middle or bottom). No rich-text tags are parsed.
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    /// <summary>
    /// Layout is redone only after text, fontSize, alignment or word wrapping change, or on
    /// ForceMeshUpdate. Setting font, fontStyle or color marks nothing dirty and has no effect on
    /// the layout here, whereas in TextMeshPro the font asset's metrics set each character's size
    /// and spacing.
    /// </summary>
    public class TextMeshPro : MonoBehaviour
    {
        private const float ADVANCE = 0.5f;
        private const float LINE_HEIGHT = 1.2f;

        private string text_ = "";
        private float fontSize_ = 36f;
        private TextAlignmentOptions alignment_ = TextAlignmentOptions.TopLeft;
        private bool enableWordWrapping_ = true;
        private bool dirty_ = true;
        private TMP_TextInfo textInfo_ = new TMP_TextInfo();
        private Bounds bounds_;

        public string text { get { return text_; } set { text_ = value ?? ""; dirty_ = true; } }
        public float fontSize { get { return fontSize_; } set { fontSize_ = value; dirty_ = true; } }
        public TextAlignmentOptions alignment { get { return alignment_; } set { alignment_ = value; dirty_ = true; } }
        public bool enableWordWrapping { get { return enableWordWrapping_; } set { enableWordWrapping_ = value; dirty_ = true; } }
        public Color color { get; set; } = Color.white;
        public TMP_FontAsset font { get; set; }
        public FontStyles fontStyle { get; set; }

        public RectTransform rectTransform { get { return gameObject.useRectTransform(); } }

        /// <summary>
        /// Reading textInfo lays the text out first if it is out of date. TextMeshPro instead keeps
        /// the last generated layout until ForceMeshUpdate or the next mesh rebuild.
        /// </summary>
        public TMP_TextInfo textInfo { get { update(); return textInfo_; } }

        // Local box around the laid-out characters.
        internal Bounds bounds { get { update(); return bounds_; } }

        public void ForceMeshUpdate() { dirty_ = true; update(); }

        // TextMeshPro needs a RectTransform and a MeshRenderer drawing with the text shader.
        internal override void onAdded()
        {
            gameObject.useRectTransform();
            if (GetComponent<MeshRenderer>() == null)
            {
                gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("TextMeshPro/Distance Field"));
            }
        }

        internal override void onCloned()
        {
            base.onCloned();
            textInfo_ = new TMP_TextInfo();
            dirty_ = true;
        }

        private void update()
        {
            if (!dirty_) return;
            dirty_ = false;

            float advance = ADVANCE * fontSize_;
            float lineHeight = LINE_HEIGHT * fontSize_;
            Rect box = rectTransform.rect;
            List<int> lineStarts = breakLines(advance, box.width);
            int lineCount = lineStarts.Count;

            int h = (int)alignment_ & 0xFF, v = (int)alignment_ & 0xFF00;
            float blockHeight = lineCount * lineHeight;
            float top = v == 0x100 ? box.yMax : v == 0x400 ? box.yMin + blockHeight : (box.yMin + box.yMax + blockHeight) * 0.5f;

            int count = text_.Length;
            TMP_CharacterInfo[] chars = new TMP_CharacterInfo[System.Math.Max(count, 1)];
            TMP_LineInfo[] lines = new TMP_LineInfo[lineCount];
            bool any = false;
            Vector3 min = Vector3.zero, max = Vector3.zero;
            for (int line = 0; line < lineCount; line++)
            {
                int start = lineStarts[line];
                int end = line + 1 < lineCount ? lineStarts[line + 1] : count;
                int shown = end;
                while (shown > start && (text_[shown - 1] == '\n' || text_[shown - 1] == ' ')) shown--;
                float width = (shown - start) * advance;
                float x = h == 4 ? box.xMax - width : h == 2 ? (box.xMin + box.xMax - width) * 0.5f : box.xMin;
                float ascender = top - line * lineHeight;
                float descender = ascender - lineHeight;
                lines[line].ascender = ascender;
                lines[line].descender = descender;
                for (int i = start; i < end || (count == 0 && i == 0); i++)
                {
                    float right = i < count && text_[i] != '\n' ? x + advance : x;
                    chars[i].character = i < count ? text_[i] : '\0';
                    chars[i].lineNumber = line;
                    chars[i].bottomLeft = new Vector3(x, descender, 0f);
                    chars[i].topLeft = new Vector3(x, ascender, 0f);
                    chars[i].bottomRight = new Vector3(right, descender, 0f);
                    chars[i].topRight = new Vector3(right, ascender, 0f);
                    if (i < count && text_[i] != '\n')
                    {
                        if (!any) { min = chars[i].bottomLeft; max = chars[i].topRight; any = true; }
                        min = new Vector3(Mathf.Min(min.x, x), Mathf.Min(min.y, descender), 0f);
                        max = new Vector3(Mathf.Max(max.x, right), Mathf.Max(max.y, ascender), 0f);
                    }
                    x = right;
                }
            }

            textInfo_.characterCount = count;
            textInfo_.characterInfo = chars;
            textInfo_.lineInfo = lines;
            bounds_ = new Bounds();
            if (any) bounds_.SetMinMax(min, max);
        }

        // Index of the first character of each line.
        private List<int> breakLines(float advance, float boxWidth)
        {
            List<int> starts = new List<int> { 0 };
            bool wrap = enableWordWrapping_ && boxWidth > 0f;
            int lineStart = 0, lastSpace = -1;
            for (int i = 0; i < text_.Length; i++)
            {
                char c = text_[i];
                if (c == '\n')
                {
                    lineStart = i + 1;
                    lastSpace = -1;
                    starts.Add(lineStart);
                    continue;
                }
                if (c == ' ') { lastSpace = i; continue; }
                if (wrap && (i + 1 - lineStart) * advance > boxWidth + 1e-4f && lastSpace >= lineStart)
                {
                    lineStart = lastSpace + 1;
                    lastSpace = -1;
                    starts.Add(lineStart);
                }
            }
            return starts;
        }
    }
}
