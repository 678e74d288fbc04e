// Part of the Unity stand-in: the running application (a desktop player, not the editor).
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }

        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
                if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        // Set when the game asks to quit; the player reads it through StandInHost.QuitRequested.
        internal static bool quitRequested_;
        public static void Quit() { quitRequested_ = true; }
    }
}
