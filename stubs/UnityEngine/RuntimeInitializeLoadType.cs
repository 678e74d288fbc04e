// Part of the Unity stand-in: when a RuntimeInitializeOnLoadMethod would run.
namespace UnityEngine
{
    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad = 0,
        SubsystemRegistration = 4
    }
}
