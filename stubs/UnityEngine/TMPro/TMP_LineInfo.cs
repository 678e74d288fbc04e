// Part of the Unity stand-in: the vertical extent of one line of a TextMeshPro's text, in local space.
namespace TMPro
{
    public struct TMP_LineInfo
    {
        public float ascender;
        public float descender;
    }
}
