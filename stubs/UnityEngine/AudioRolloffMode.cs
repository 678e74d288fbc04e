// Part of the Unity stand-in: how an AudioSource fades with distance.
namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1
    }
}
