// Part of the Unity stand-in: the Transform of a UI or text object, with a box given by size and pivot.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }

        // Size of the box (its anchors are taken as one point, so sizeDelta is the size).
        public Vector2 sizeDelta { get; set; }

        // Point of the box at the object's position, as a ratio of the size (0,0 bottom left).
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        // The box in local space.
        internal Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }
    }
}
