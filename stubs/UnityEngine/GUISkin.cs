// Part of the Unity stand-in: the styles of the immediate-mode GUI.
namespace UnityEngine
{
    public class GUISkin : ScriptableObject
    {
        public GUIStyle label { get; set; } = new GUIStyle();
    }
}
