// Part of the Unity stand-in: draws the mesh of the MeshFilter (or the text of a TextMeshPro) on its object.
namespace UnityEngine
{
    public sealed class MeshRenderer : Renderer
    {
        internal override bool localBounds(out Bounds local)
        {
            local = new Bounds();
            TMPro.TextMeshPro text = GetComponent<TMPro.TextMeshPro>();
            if (text != null) { local = text.bounds; return true; }
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter == null || filter.sharedMesh == null || filter.sharedMesh.vertexCount == 0) return false;
            local = filter.sharedMesh.bounds;
            return true;
        }
    }
}
