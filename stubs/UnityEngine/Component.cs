// Part of the Unity stand-in: something attached to a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObject_;

        public GameObject gameObject { get { return gameObject_; } }
        public Transform transform { get { return gameObject_.transform; } }

        public override string name { get { return gameObject_.name; } set { gameObject_.name = value; } }

        public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }

        internal override void destroyNow()
        {
            base.destroyNow();
            if (gameObject_ != null) gameObject_.removeComponent(this);
        }

        // Copy of this component for a cloned GameObject; types with mutable state copy it in onCloned.
        internal Component cloneFor(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject_ = owner;
            copy.onCloned();
            return copy;
        }

        internal virtual void onCloned() { }

        // Called by AddComponent once the component is on its object (adds what it requires).
        internal virtual void onAdded() { }
    }
}
