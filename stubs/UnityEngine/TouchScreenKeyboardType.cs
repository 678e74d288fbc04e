// Part of the Unity stand-in: layouts of the on-screen keyboard.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        Default = 0
    }
}
