// Part of the Unity stand-in: finds the Unity project folder (the one holding Assets/Resources, or ProjectSettings)
// by walking up from the current directory, then from the application's base directory.
using System;
using System.IO;

namespace UnityEngine
{
    internal static class ProjectFiles
    {
        // The first folder, going up, that contains the relative path; null when none does.
        internal static string FindRootContaining(string relativePath)
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, relativePath);
                    if (Directory.Exists(candidate) || File.Exists(candidate)) return dir.FullName;
                }
            }
            return null;
        }
    }
}
