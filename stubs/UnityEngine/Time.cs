// Part of the Unity stand-in: frame timing, advanced by the player through StandInHost.BeginFrame.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }
}
