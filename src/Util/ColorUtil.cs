/*
 * Named colours and colour helpers: a colour from a 0xAARRGGBB number, copies with another
 * alpha, lightened towards white or darkened towards black, the 0xRRGGBBAA number of a colour
 * (for rich-text tags), and a one-pixel texture of a colour.
 */
using UnityEngine;

namespace Util
{
    public static class ColorUtil
    {
        public static readonly Color WHITE = new Color(1f, 1f, 1f, 1f);
        public static readonly Color BLACK = new Color(0f, 0f, 0f, 1f);
        public static readonly Color CLEAR = new Color(0f, 0f, 0f, 0f);
        public static readonly Color RED = new Color(1f, 0f, 0f, 1f);
        public static readonly Color GREEN = new Color(0f, 1f, 0f, 1f);
        public static readonly Color BLUE = new Color(0f, 0f, 1f, 1f);
        public static readonly Color GREY = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static readonly Color LIGHT_GREY = new Color(0.75f, 0.75f, 0.75f, 1f);
        public static readonly Color DARK_GREY = new Color(0.25f, 0.25f, 0.25f, 1f);
        public static readonly Color VERY_DARK_GREY = new Color(0.125f, 0.125f, 0.125f, 1f);
        public static readonly Color LIGHT_BLUE = new Color(0.5f, 0.75f, 1f, 1f);

        /** \brief The colour of an 0xAARRGGBB number */
        public static Color CreateColor(uint argb)
        {
            return new Color(((argb >> 16) & 0xff) / 255f, ((argb >> 8) & 0xff) / 255f,
                             (argb & 0xff) / 255f, ((argb >> 24) & 0xff) / 255f);
        }

        /** \brief color with its alpha replaced */
        public static Color CreateColor(Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }

        public static Color AlphaCopy(this Color color, float alpha)
        {
            return CreateColor(color, alpha);
        }

        /** \brief color moved towards white by amount (0 keeps it, 1 gives white); alpha is kept */
        public static Color LightenedCopy(this Color color, float amount)
        {
            return new Color(color.r + (1f - color.r) * amount, color.g + (1f - color.g) * amount,
                             color.b + (1f - color.b) * amount, color.a);
        }

        /** \brief color moved towards black by amount (0 keeps it, 1 gives black); alpha is kept */
        public static Color DarkenedCopy(this Color color, float amount)
        {
            return new Color(color.r * (1f - amount), color.g * (1f - amount), color.b * (1f - amount), color.a);
        }

        /** \brief The 0xRRGGBBAA number of a colour */
        public static uint ToRGBA(Color color)
        {
            Color32 c = color;
            return ((uint)c.r << 24) | ((uint)c.g << 16) | ((uint)c.b << 8) | c.a;
        }

        public static Texture GetColorTexture(Color color)
        {
            Texture2D texture = new Texture2D(1, 1);
            texture.SetPixels32(new Color32[] { color });
            texture.Apply();
            return texture;
        }
    }
}
