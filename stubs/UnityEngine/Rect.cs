// Part of the Unity stand-in: an axis-aligned rectangle (x, y is the minimum corner).
using System.Globalization;

namespace UnityEngine
{
    public struct Rect
    {
        private float x_;
        private float y_;
        private float width_;
        private float height_;

        public Rect(float x, float y, float width, float height) { x_ = x; y_ = y; width_ = width; height_ = height; }
        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

        /// <summary>
        /// These are read-only here, while Unity's Rect also lets x, y, width and height be set.
        /// </summary>
        internal float x { get { return x_; } }
        internal float y { get { return y_; } }
        internal float width { get { return width_; } }
        internal float height { get { return height_; } }
        public float xMin { get { return x_; } }
        public float yMin { get { return y_; } }
        public float xMax { get { return x_ + width_; } }
        public float yMax { get { return y_ + height_; } }

        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(x:" + x_.ToString("F2", c) + ", y:" + y_.ToString("F2", c) + ", width:" + width_.ToString("F2", c) + ", height:" + height_.ToString("F2", c) + ")";
        }
    }
}
