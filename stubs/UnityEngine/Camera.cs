// Part of the Unity stand-in: a camera (nothing is drawn). Screen/world conversions follow Unity's: the camera looks
// along its +z; its pixel rect is rect scaled by the Screen size; orthographic cameras show orthographicSize world
// units above and below the centre, perspective ones fieldOfView degrees vertically.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private float aspect_ = -1f;

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public bool useOcclusionCulling { get; set; } = true;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        internal Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }

        // Width over height of the view; follows the pixel rect until set.
        public float aspect
        {
            get
            {
                if (aspect_ > 0f) return aspect_;
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
            set { aspect_ = value; }
        }

        // Half the view's height and width at distance z in front of the camera.
        private Vector2 halfExtents(float z)
        {
            float halfH = orthographic ? orthographicSize : z * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfH * aspect, halfH);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = halfExtents(v.z);
            Rect r = pixelRect;
            float vx = half.x == 0f ? 0.5f : 0.5f + v.x / (2f * half.x);
            float vy = half.y == 0f ? 0.5f : 0.5f + v.y / (2f * half.y);
            return new Vector3(r.x + vx * r.width, r.y + vy * r.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            Vector2 half = halfExtents(position.z);
            float vx = r.width == 0f ? 0.5f : (position.x - r.x) / r.width;
            float vy = r.height == 0f ? 0.5f : (position.y - r.y) / r.height;
            Vector3 local = new Vector3((vx - 0.5f) * 2f * half.x, (vy - 0.5f) * 2f * half.y, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}
