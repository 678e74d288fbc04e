// Part of the Unity stand-in: base of data assets.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
