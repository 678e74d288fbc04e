// Part of the Unity stand-in: text anchors of the immediate-mode GUI.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        MiddleCenter = 4
    }
}
