// Part of the Unity stand-in: a named shader; Find knows the built-in sprite shader.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> PropertyIds_ = new Dictionary<string, int>();
        private static readonly string[] BuiltIn_ = { "Sprites/Default", "TextMeshPro/Distance Field" };

        private Shader(string name) { this.name = name; }

        // The shader of that name, or null when it does not exist (as Unity).
        public static Shader Find(string name)
        {
            foreach (string s in BuiltIn_)
            {
                if (s == name) return new Shader(name);
            }
            return null;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!PropertyIds_.TryGetValue(name, out id))
            {
                id = PropertyIds_.Count + 1;
                PropertyIds_[name] = id;
            }
            return id;
        }
    }
}
