// Part of the Unity stand-in: a sprite: a texture area drawn with its pivot at the centre; bounds in local units.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        internal Sprite(string name, Texture2D texture, float pixelsPerUnit)
        {
            this.name = name;
            this.texture = texture;
            this.pixelsPerUnit = pixelsPerUnit;
            rect = new Rect(0f, 0f, texture.width, texture.height);
        }

        internal Texture2D texture { get; private set; }
        internal Rect rect { get; private set; }
        internal float pixelsPerUnit { get; private set; }

        internal Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); }
        }
    }
}
