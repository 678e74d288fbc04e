// Part of the Unity stand-in: finds the Unity project folder (the one holding Assets/Resources, or ProjectSettings)
// by walking up from the current directory, then from the application's base directory, then from the folder this
// stand-in was built from (for builds whose output lies outside the project, e.g. --artifacts-path).
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    internal static class ProjectFiles
    {
        // The first folder, going up, that contains the relative path; null when none does.
        internal static string FindRootContaining(string relativePath)
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, SourceDir() })
            {
                if (start == null) continue;
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, relativePath);
                    if (Directory.Exists(candidate) || File.Exists(candidate)) return dir.FullName;
                }
            }
            return null;
        }

        private static string SourceDir()
        {
            foreach (AssemblyMetadataAttribute a in typeof(ProjectFiles).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
            {
                if (a.Key == "StandInSourceDir") return a.Value;
            }
            return null;
        }
    }
}
