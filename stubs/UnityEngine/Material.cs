// Part of the Unity stand-in: a material (shader, colour, main texture). Every built-in shader here has a _Color.
namespace UnityEngine
{
    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }

        internal Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            name = source.name;
        }

        internal Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }

        private readonly System.Collections.Generic.Dictionary<int, Vector4> vectors_ = new System.Collections.Generic.Dictionary<int, Vector4>();

        public void SetVector(int nameID, Vector4 value) { vectors_[nameID] = value; }

        public bool HasProperty(int nameID)
        {
            // Only _Color and _MainTex count here, whatever the shader is; Unity asks the shader
            // itself.
            return shader != null && (nameID == Shader.PropertyToID("_Color") || nameID == Shader.PropertyToID("_MainTex"));
        }
    }
}
