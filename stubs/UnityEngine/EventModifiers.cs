// Part of the Unity stand-in: modifier keys held during a GUI event.
namespace UnityEngine
{
    [System.Flags]
    public enum EventModifiers
    {
        None = 0,
        Shift = 1,
        Control = 2,
        Alt = 4,
        Command = 8
    }
}
