// Part of the Unity stand-in: loads assets from <project>/Assets/Resources/ by path without extension. A file of any
// extension with that name gives: TextAsset (its text and bytes), Texture2D and Sprite (size from a PNG header, else
// 1x1; sprites are 1 pixel per unit, pivot in the centre), AudioClip (length from a WAV header, else 0), Material
// ("Sprites/Default"), a GameObject prefab (an object with a SpriteRenderer showing the file as a sprite), or any
// other Object type created empty and named after the file. No file gives null, as in Unity. Assets are cached.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Cache_ = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object cached;
            if (Cache_.TryGetValue(key, out cached) && cached != null) return cached;
            string file = FindFile(path);
            if (file == null) return null;
            Object asset = CreateAsset(file, systemTypeInstance);
            if (asset != null) Cache_[key] = asset;
            return asset;
        }

        // Unity frees assets nothing refers to; here the cache keeps them.
        public static void UnloadUnusedAssets() { }

        private static string FindFile(string path)
        {
            string root = ProjectFiles.FindRootContaining(Path.Combine("Assets", "Resources"));
            if (root == null || path == null) return null;
            string full = Path.Combine(root, "Assets", "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(full);
            foreach (string f in Directory.GetFiles(dir))
            {
                if (Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")) return f;
            }
            return null;
        }

        private static Object CreateAsset(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            if (type == typeof(TextAsset)) asset = new TextAsset(File.ReadAllBytes(file));
            else if (type == typeof(Texture2D) || type == typeof(Texture)) asset = LoadTexture(file);
            else if (type == typeof(Sprite)) asset = new Sprite(name, LoadTexture(file), 1f);
            else if (type == typeof(AudioClip)) asset = AudioClip.FromFile(file);
            else if (type == typeof(Material)) asset = new Material(Shader.Find("Sprites/Default"));
            else if (type == typeof(GameObject))
            {
                GameObject prefab = new GameObject(name);
                prefab.AddComponent<SpriteRenderer>().sprite = new Sprite(name, LoadTexture(file), 1f);
                prefab.makeAsset();
                asset = prefab;
            }
            else if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)) asset = (Object)Activator.CreateInstance(type, true);
            else return null;
            asset.name = name;
            return asset;
        }

        // A texture of the PNG's size (pixels left blank), or 1x1 for other files.
        private static Texture2D LoadTexture(string file)
        {
            int w = 1, h = 1;
            byte[] head = new byte[24];
            using (FileStream s = File.OpenRead(file))
            {
                if (s.Read(head, 0, 24) == 24 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G')
                {
                    w = (head[16] << 24) | (head[17] << 16) | (head[18] << 8) | head[19];
                    h = (head[20] << 24) | (head[21] << 16) | (head[22] << 8) | head[23];
                }
            }
            Texture2D texture = new Texture2D(w, h);
            texture.name = Path.GetFileNameWithoutExtension(file);
            return texture;
        }
    }
}
