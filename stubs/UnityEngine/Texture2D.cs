// Part of the Unity stand-in: a 2D texture holding its pixels in memory (row by row from the bottom).
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Color32[] pixels_;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            base.width = width;
            base.height = height;
            pixels_ = new Color32[width * height];
        }


        public void SetPixel(int x, int y, Color color) { pixels_[y * width + x] = color; }

        public Color32[] GetPixels32() { return (Color32[])pixels_.Clone(); }

        public void SetPixels32(Color32[] colors) { System.Array.Copy(colors, pixels_, System.Math.Min(colors.Length, pixels_.Length)); }

        // Uploads the pixels to the GPU in Unity; nothing to do without drawing.
        public void Apply() { }
    }
}
