// Part of the Unity stand-in: the text and tooltip of an immediate-mode GUI control.
namespace UnityEngine
{
    public class GUIContent
    {
        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, string tooltip) { this.text = text; }

        public string text { get; set; }
    }
}
