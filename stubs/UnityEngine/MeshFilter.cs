// Part of the Unity stand-in: holds the mesh a MeshRenderer draws. Reading mesh gives this filter its own copy.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        private Mesh sharedMesh_;
        private bool ownsMesh_;

        public Mesh sharedMesh { get { return sharedMesh_; } set { sharedMesh_ = value; ownsMesh_ = false; } }

        public Mesh mesh
        {
            get
            {
                if (sharedMesh_ == null) { sharedMesh_ = new Mesh(); ownsMesh_ = true; }
                else if (!ownsMesh_) { sharedMesh_ = new Mesh(sharedMesh_); ownsMesh_ = true; }
                return sharedMesh_;
            }
        }

        internal override void onCloned() { ownsMesh_ = false; }
    }
}
