// Part of the Unity stand-in: a 2D collider made of one or more closed paths in local space.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class PolygonCollider2D : Collider2D
    {
        private List<Vector2[]> paths_ = new List<Vector2[]>();

        public int pathCount
        {
            get { return paths_.Count; }
            set
            {
                while (paths_.Count < value) paths_.Add(new Vector2[0]);
                if (paths_.Count > value) paths_.RemoveRange(value, paths_.Count - value);
            }
        }

        public Vector2[] GetPath(int index) { return (Vector2[])paths_[index].Clone(); }

        public void SetPath(int index, Vector2[] points)
        {
            if (index >= paths_.Count) pathCount = index + 1;
            paths_[index] = (Vector2[])points.Clone();
        }

        internal override void onCloned() { paths_ = new List<Vector2[]>(paths_); }
    }
}
