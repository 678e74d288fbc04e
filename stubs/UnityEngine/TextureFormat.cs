// Part of the Unity stand-in: texture pixel formats and filter modes.
namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5,
        RGBA32 = 4
    }

    public enum FilterMode
    {
        Bilinear = 1
    }
}
