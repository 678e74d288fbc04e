// Part of the Unity stand-in: base of 2D colliders.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }
}
