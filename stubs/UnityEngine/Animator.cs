// Part of the Unity stand-in: a state-machine animator (nothing is animated here).
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
    }
}
