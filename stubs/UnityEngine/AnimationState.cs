// Part of the Unity stand-in: the playing state of one clip of an Animation.
namespace UnityEngine
{
    public sealed class AnimationState
    {
        public bool enabled { get; set; }
        public float time { get; set; }
        public float length { get; set; }
        public float speed { get; set; } = 1f;

        internal AnimationState copy() { return (AnimationState)MemberwiseClone(); }
    }
}
