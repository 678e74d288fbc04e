// Part of the Unity stand-in: the on-screen keyboard of touch devices; this desktop host has none.
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        private TouchScreenKeyboard(string text) { this.text = text; }

        public static bool isSupported { get { return false; } }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline)
        {
            return new TouchScreenKeyboard(text);
        }

        public string text { get; private set; }

        // Without a screen keyboard nothing is open.
        public bool active { get { return false; } }
    }
}
