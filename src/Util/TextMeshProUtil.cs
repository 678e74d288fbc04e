/*
 * Extension helpers for TextMeshPro layout: the height of a text line, and whether an alignment
 * counts as left, right or centered.
 */
using TMPro;
using UnityEngine;

namespace Util
{
    public static class TextMeshProUtil
    {
        public static float getLineHeight(this TMP_TextInfo textInfo)
        {
            return textInfo.lineInfo[0].ascender - textInfo.lineInfo[0].descender;
        }

        public static bool isLeft(this TextAlignmentOptions alignment)
        {
            // Only the five listed left alignments return true. Any other value, such as a
            // baseline or justified alignment, returns false.
            switch (alignment)
            {
                case TextAlignmentOptions.BottomLeft:
                case TextAlignmentOptions.CaplineLeft:
                case TextAlignmentOptions.Left:
                case TextAlignmentOptions.MidlineLeft:
                case TextAlignmentOptions.TopLeft:
                    return true;
                default:
                    return false;
            }
        }

        public static bool isRight(this TextAlignmentOptions alignment)
        {
            switch (alignment)
            {
                case TextAlignmentOptions.BottomRight:
                case TextAlignmentOptions.CaplineRight:
                case TextAlignmentOptions.Right:
                case TextAlignmentOptions.MidlineRight:
                case TextAlignmentOptions.TopRight:
                    return true;
                default:
                    return false;
            }
        }

        public static bool isCenter(this TextAlignmentOptions alignment)
        {
            // This is the complement of the ten cases in isLeft and isRight. Any alignment that is
            // neither, including baseline or justified ones, counts as centered.
            switch (alignment)
            {
                case TextAlignmentOptions.BottomLeft:
                case TextAlignmentOptions.BottomRight:
                case TextAlignmentOptions.CaplineLeft:
                case TextAlignmentOptions.CaplineRight:
                case TextAlignmentOptions.Left:
                case TextAlignmentOptions.Right:
                case TextAlignmentOptions.MidlineLeft:
                case TextAlignmentOptions.MidlineRight:
                case TextAlignmentOptions.TopLeft:
                case TextAlignmentOptions.TopRight:
                    return false;
                default:
                    return true;
            }
        }
    }
}
