// Part of the Unity stand-in: log messages go to standard output, one line each.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }

        // Unity logs a failed assertion as an error and carries on.
        public static void Assert(bool condition)
        {
            if (!condition) Console.Out.WriteLine("Error: Assertion failed");
        }
    }
}
