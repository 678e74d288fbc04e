// Part of the Unity stand-in: the screen size in pixels (1920x1080 unless the player sets it).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }
}
