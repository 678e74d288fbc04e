// Part of the Unity stand-in: immediate-mode GUI state (nothing is drawn).
namespace UnityEngine
{
    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();

        // Unity sets this when a control's value changed; nothing changes without drawing.
        public static bool changed { get; set; }
    }
}
