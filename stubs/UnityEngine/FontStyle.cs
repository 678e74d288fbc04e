// Part of the Unity stand-in: font styles of the immediate-mode GUI.
namespace UnityEngine
{
    public enum FontStyle
    {
        Normal = 0,
        Bold = 1
    }
}
