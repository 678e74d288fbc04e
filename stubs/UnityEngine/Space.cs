// Part of the Unity stand-in: the space a Transform.Rotate axis is given in.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
