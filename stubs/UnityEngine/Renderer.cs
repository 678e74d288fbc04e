// Part of the Unity stand-in: base of the components that would draw. bounds is the world-space box around what it
// draws; reading material gives this renderer its own copy of the shared material, as in Unity.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] sharedMaterials_ = new Material[0];
        private bool ownsMaterial_;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial
        {
            get { return sharedMaterials_.Length > 0 ? sharedMaterials_[0] : null; }
            set { sharedMaterials_ = new Material[] { value }; ownsMaterial_ = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])sharedMaterials_.Clone(); }
            set { sharedMaterials_ = (Material[])value.Clone(); ownsMaterial_ = false; }
        }

        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (shared == null) return null;
                if (!ownsMaterial_)
                {
                    sharedMaterials_[0] = new Material(shared);
                    sharedMaterials_[0].name = shared.name + " (Instance)";
                    ownsMaterial_ = true;
                }
                return sharedMaterials_[0];
            }
            set { sharedMaterial = value; }
        }

        // The drawn area in the object's local space; false when it draws nothing.
        internal virtual bool localBounds(out Bounds local) { local = new Bounds(); return false; }

        public Bounds bounds
        {
            get
            {
                Bounds local;
                if (!localBounds(out local)) return new Bounds(transform.position, Vector3.zero);
                Vector3 mn = local.min, mx = local.max;
                Bounds world = new Bounds(transform.TransformPoint(mn), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) != 0 ? mx.x : mn.x, (i & 2) != 0 ? mx.y : mn.y, (i & 4) != 0 ? mx.z : mn.z);
                    world.Encapsulate(new Bounds(transform.TransformPoint(corner), Vector3.zero));
                }
                return world;
            }
        }

        internal override void onCloned()
        {
            sharedMaterials_ = (Material[])sharedMaterials_.Clone();
            ownsMaterial_ = false;
        }
    }
}
