// Part of the Unity stand-in: the layout of a TextMeshPro's text (one character info per character of the string).
namespace TMPro
{
    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[1];
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[1];
    }
}
