// Part of the Unity stand-in: draws a sprite (default material "Sprites/Default"); its bounds are the sprite's.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        private Vector2 size_;
        private bool sizeSet_;

        public SpriteRenderer() { sharedMaterial = new Material(Shader.Find("Sprites/Default")); }

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        // The drawn size; follows the sprite until set.
        public Vector2 size
        {
            get { return sizeSet_ || sprite == null ? size_ : (Vector2)sprite.bounds.size; }
            set { size_ = value; sizeSet_ = true; }
        }

        internal override bool localBounds(out Bounds local)
        {
            local = new Bounds();
            if (sprite == null) return false;
            local = sprite.bounds;
            if (sizeSet_) local.size = new Vector3(size_.x, size_.y, 0f);
            return true;
        }
    }
}
