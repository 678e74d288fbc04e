// Part of the Unity stand-in: the legacy 3D text component (drawn by the MeshRenderer beside it).
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
    }
}
