// Part of the Unity stand-in: a layout option passed to GUILayout controls.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption(string kind, object value) { kind_ = kind; value_ = value; }

        internal readonly string kind_;
        internal readonly object value_;
    }
}
