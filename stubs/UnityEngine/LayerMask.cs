// Part of the Unity stand-in: layer names, read from the project's ProjectSettings/TagManager.asset ("layers:" list,
// one "- name" line per layer index 0..31, as Unity writes it).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static List<string> Layers_;

        private static List<string> Layers()
        {
            if (Layers_ != null) return Layers_;
            Layers_ = new List<string>();
            string settings = Path.Combine("ProjectSettings", "TagManager.asset");
            string root = ProjectFiles.FindRootContaining(settings);
            if (root == null) return Layers_;
            bool inLayers = false;
            foreach (string line in File.ReadAllLines(Path.Combine(root, settings)))
            {
                string t = line.Trim();
                if (t == "layers:") { inLayers = true; continue; }
                if (!inLayers) continue;
                if (!t.StartsWith("-")) break;
                Layers_.Add(t.Substring(1).Trim());
            }
            return Layers_;
        }

        // Index of the named layer, or -1 when no layer has that name. A null name is passed to Unity's native side as
        // "", which matches the first unnamed layer (the game relies on this: CustomEnum's SIZE is built with a null name).
        public static int NameToLayer(string layerName)
        {
            return Layers().IndexOf(layerName ?? "");
        }
    }
}
