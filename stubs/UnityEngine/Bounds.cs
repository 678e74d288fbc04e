// Part of the Unity stand-in: an axis-aligned 3D box given by centre and extents.
namespace UnityEngine
{
    public struct Bounds
    {
        private Vector3 center_;
        private Vector3 extents_;

        public Bounds(Vector3 center, Vector3 size) { center_ = center; extents_ = size * 0.5f; }

        public Vector3 center { get { return center_; } }
        public Vector3 extents { get { return extents_; } }
        internal Vector3 size { get { return extents_ * 2f; } set { extents_ = value * 0.5f; } }
        internal Vector3 min { get { return center_ - extents_; } }
        internal Vector3 max { get { return center_ + extents_; } }

        internal void SetMinMax(Vector3 min, Vector3 max)
        {
            extents_ = (max - min) * 0.5f;
            center_ = min + extents_;
        }

        // Grows the box to include the other box.
        public void Encapsulate(Bounds bounds)
        {
            Vector3 a = min, b = max, c = bounds.min, d = bounds.max;
            SetMinMax(new Vector3(Mathf.Min(a.x, c.x), Mathf.Min(a.y, c.y), Mathf.Min(a.z, c.z)),
                      new Vector3(Mathf.Max(b.x, d.x), Mathf.Max(b.y, d.y), Mathf.Max(b.z, d.z)));
        }
    }
}
