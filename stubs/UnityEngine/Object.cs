// Part of the Unity stand-in: base of engine objects, with Unity's "fake null" for destroyed objects.
// Destroy is deferred to the end of the frame (StandInHost.EndFrame), as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static readonly List<Object> pendingDestroy_ = new List<Object>();

        internal bool destroyed_;
        private string name_ = "";

        public virtual string name { get { return name_; } set { name_ = value; } }

        // Marks the object for destruction at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj != null && !pendingDestroy_.Contains(obj)) pendingDestroy_.Add(obj);
        }

        internal static void RunPendingDestroys()
        {
            while (pendingDestroy_.Count > 0)
            {
                List<Object> batch = new List<Object>(pendingDestroy_);
                pendingDestroy_.Clear();
                foreach (Object obj in batch)
                {
                    if (!obj.destroyed_) obj.destroyNow();
                }
            }
        }

        internal virtual void destroyNow() { destroyed_ = true; }

        // A copy of a GameObject with its children and components.
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)original.cloneObject();
        }

        internal virtual Object cloneObject()
        {
            Object copy = (Object)MemberwiseClone();
            copy.name = name + "(Clone)";
            return copy;
        }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed_; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed_); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    }
}
