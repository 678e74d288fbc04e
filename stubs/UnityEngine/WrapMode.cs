// Part of the Unity stand-in: what an animation does at its end.
namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1
    }
}
