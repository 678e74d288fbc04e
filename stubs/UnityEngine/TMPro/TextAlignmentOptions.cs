// Part of the Unity stand-in: TextMeshPro alignments (low byte horizontal: 1 left, 2 centre, 4 right; high byte
// vertical: 0x100 top, 0x200 middle, 0x400 bottom, 0x1000 midline, 0x2000 capline), and font styles.
namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 0x101,
        TopRight = 0x104,
        Left = 0x201,
        Center = 0x202,
        Right = 0x204,
        BottomLeft = 0x401,
        BottomRight = 0x404,
        MidlineLeft = 0x1001,
        MidlineRight = 0x1004,
        CaplineLeft = 0x2001,
        CaplineRight = 0x2004
    }

    [System.Flags]
    public enum FontStyles
    {
        Normal = 0,
        Italic = 2
    }
}
