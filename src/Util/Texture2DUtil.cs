/*
 * Fills a solid circle row by row into a pixel array indexed as y times texWidth plus x. The
 * Texture2D overload reads the texture's pixels, draws into them and writes them back.
 */
using Math;
using UnityEngine;

namespace Util {
    public static class Texture2DUtil {
        public static void DrawCircle(Color32[] pixels, Vector2 center, float radius, Color32 color, int texWidth, int texHeight) {
            // The radius is rounded up before it is squared, so a radius of 2.3 fills rows as if
            // it were 3.
            float squaredradius = MathUtil.Square(Mathf.Ceil(radius));

            int yBegin = (int) Mathf.Max(0, center.y - radius);
            int yEnd = Mathf.CeilToInt(Mathf.Min(center.y + radius, texHeight - 1));

            int cy = (int) center.y;
            int cx = (int) center.x;
            int texWidthMinus1 = texWidth - 1;
            
            for (int y = yBegin; y <= yEnd; y++) {
                int dist = cy - y;
                // Each row's half-width comes from Pythagoras: with a squared radius of 9 and a
                // row 2 from the center, sqrt(9 - 4) is about 2.24.
                var xwidth = Mathf.Sqrt(Mathf.Max(0, squaredradius - dist * dist));

                int rowStart = texWidth * y;
                // Columns are clamped to 0 through texWidth - 1 and then offset by the row's start
                // in the flat array.
                int xstart = rowStart + Mathf.FloorToInt(Mathf.Max(0, cx - xwidth));
                int xEnd = rowStart + Mathf.CeilToInt(Mathf.Min(cx + xwidth, texWidthMinus1));

                for (int x = xstart; x <= xEnd; x++) {
                    pixels[x] = color;
                }
            }
        }
        
        public static void DrawCircle(this Texture2D texture, Vector2 center, float radius, Color32 color) {
            Color32[] pixels = texture.GetPixels32();
            DrawCircle(pixels, center, radius, color, texture.width, texture.height);
            // SetPixels32 changes only the texture's pixel data, so the caller must still call
            // Apply for the circle to appear when the texture is drawn.
            texture.SetPixels32(pixels);
        }
    }
}
