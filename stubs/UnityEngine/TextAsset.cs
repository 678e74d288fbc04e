// Part of the Unity stand-in: a text file asset.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] bytes_;

        internal TextAsset(byte[] bytes) { bytes_ = bytes; }

        public string text { get { return new UTF8Encoding(false).GetString(bytes_).TrimStart('\uFEFF'); } }
    }
}
