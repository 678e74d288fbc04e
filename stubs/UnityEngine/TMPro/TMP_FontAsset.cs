// Part of the Unity stand-in: a TextMeshPro font (only its name; the layout uses fixed advances).
namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.ScriptableObject
    {
    }
}
