// Part of the Unity stand-in: mesh data (vertices, triangles, uvs, colours) kept in memory; bounds from the vertices.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] vertices_ = new Vector3[0];
        private Color32[] colors32_ = new Color32[0];

        public Mesh() { }

        internal Mesh(Mesh source)
        {
            vertices_ = (Vector3[])source.vertices_.Clone();
            triangles = (int[])source.triangles.Clone();
            uv = (Vector2[])source.uv.Clone();
            colors32_ = (Color32[])source.colors32_.Clone();
            bounds = source.bounds;
            name = source.name + " Instance";
        }

        public Vector3[] vertices { get { return (Vector3[])vertices_.Clone(); } set { vertices_ = (Vector3[])value.Clone(); } }
        public int vertexCount { get { return vertices_.Length; } }
        /// <summary>
        /// Unlike vertices, triangles and uv keep and hand out the caller's own array, while Unity
        /// copies them both ways and rejects indices beyond vertexCount.
        /// </summary>
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Bounds bounds { get; private set; }

        public Color32[] colors32 { get { return (Color32[])colors32_.Clone(); } set { colors32_ = (Color32[])value.Clone(); } }

        public Color[] colors
        {
            get
            {
                Color[] result = new Color[colors32_.Length];
                for (int i = 0; i < result.Length; i++) result[i] = colors32_[i];
                return result;
            }
        }

        public void Clear()
        {
            vertices_ = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            colors32_ = new Color32[0];
        }

        // Normals only matter for lighting, which this stand-in does not do.
        public void RecalculateNormals() { }

        public void RecalculateBounds()
        {
            if (vertices_.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = vertices_[0], max = vertices_[0];
            foreach (Vector3 v in vertices_)
            {
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }
            Bounds b = new Bounds();
            b.SetMinMax(min, max);
            bounds = b;
        }
    }
}
