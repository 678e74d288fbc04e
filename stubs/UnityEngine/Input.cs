// Part of the Unity stand-in: polled input, fed by the player through StandInHost. Key names given as strings
// ("left shift", "joystick button 0") are matched to KeyCode names ignoring case and spaces.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held_ = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down_ = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up_ = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) { return down_.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up_.Contains(key); }
        public static bool GetKeyDown(string name) { return down_.Contains(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return up_.Contains(KeyFromName(name)); }

        // No controllers are connected on this host.
        public static float GetAxis(string axisName) { return 0f; }
        public static string[] GetJoystickNames() { return new string[0]; }

        private static KeyCode KeyFromName(string name)
        {
            KeyCode key;
            if (Enum.TryParse(name.Replace(" ", ""), true, out key)) return key;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
