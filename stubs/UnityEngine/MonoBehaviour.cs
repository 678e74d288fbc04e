// Part of the Unity stand-in: base of script components. Awake runs when the component is added to (or its
// object becomes) an active GameObject; the player calls Start, Update, LateUpdate and OnGUI.
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken_;

        internal void callAwake()
        {
            if (awoken_) return;
            awoken_ = true;
            for (System.Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                if (m != null)
                {
                    try { m.Invoke(this, null); }
                    catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                    return;
                }
            }
        }

        internal override void onCloned() { awoken_ = false; }
    }
}
