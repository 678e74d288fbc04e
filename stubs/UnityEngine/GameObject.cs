// Part of the Unity stand-in: a node of the plain scene graph holding a Transform and other components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        // Every live GameObject and MonoBehaviour, in creation order (read by StandInHost).
        internal static readonly List<GameObject> all_ = new List<GameObject>();
        internal static readonly List<MonoBehaviour> allBehaviours_ = new List<MonoBehaviour>();

        private List<Component> components_ = new List<Component>();
        private Transform transform_;
        private bool activeSelf_ = true;


        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform_ = new Transform();
            transform_.gameObject_ = this;
            components_.Add(transform_);
            all_.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return transform_; } }
        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and reports an error for
        /// any other value.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return activeSelf_; } }

        public bool activeInHierarchy
        {
            get { return activeSelf_ && (transform_.parent == null || transform_.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only Awake runs here, and only on behaviours that have not had it yet; Unity also calls
        /// OnEnable when an object becomes active and OnDisable when it stops being active.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf_ = value;
            if (activeInHierarchy) awakeAll();
        }

        // Calls Awake on the behaviours of this object and its children that have not had it yet.
        internal void awakeAll()
        {
            foreach (Component c in new List<Component>(components_))
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && !b.awoken_ && !b.destroyed_) b.callAwake();
            }
            for (int i = 0; i < transform_.childCount; i++)
            {
                GameObject child = transform_.GetChild(i).gameObject;
                if (child.activeSelf_) child.awakeAll();
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject_ = this;
            components_.Add(c);
            c.onAdded();
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                allBehaviours_.Add(b);
                if (activeInHierarchy) b.callAwake();
            }
            return c;
        }

        // A prefab loaded by Resources: not part of the scene, only copied into it by Instantiate.
        internal void makeAsset() { all_.Remove(this); }

        // Unity gives UI and text objects a RectTransform in place of the Transform.
        internal RectTransform useRectTransform()
        {
            RectTransform rt = transform_ as RectTransform;
            if (rt != null) return rt;
            rt = new RectTransform();
            rt.gameObject_ = this;
            rt.copyLocalFrom(transform_);
            transform_.replaceWith(rt);
            components_[components_.IndexOf(transform_)] = rt;
            transform_ = rt;
            return rt;
        }

        internal void removeComponent(Component c)
        {
            components_.Remove(c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null) allBehaviours_.Remove(b);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components_)
            {
                if (c is T) return (T)(object)c;
            }
            return default(T);
        }

        // First component of type T on this object or an active descendant (depth first).
        public T GetComponentInChildren<T>()
        {
            List<T> found = new List<T>();
            collect(found, false);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            collect(found, includeInactive);
            return found.ToArray();
        }

        private void collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components_)
            {
                if (c is T) found.Add((T)(object)c);
            }
            for (int i = 0; i < transform_.childCount; i++)
            {
                transform_.GetChild(i).gameObject.collect(found, includeInactive);
            }
        }

        internal override void destroyNow()
        {
            for (int i = transform_.childCount - 1; i >= 0; i--)
            {
                transform_.GetChild(i).gameObject.destroyNow();
            }
            foreach (Component c in new List<Component>(components_))
            {
                c.destroyNow();
            }
            transform_.SetParent(null, false);
            all_.Remove(this);
            destroyed_ = true;
        }

        // Copies the object, its components and its children; the copy has the original's parent.
        internal override Object cloneObject()
        {
            // The copy goes under the original's parent, while Unity's Instantiate without a
            // parent argument leaves the new object with no parent.
            GameObject copy = cloneTree(transform_.parent);
            copy.name = name + "(Clone)";
            if (copy.activeInHierarchy) copy.awakeAll();
            return copy;
        }

        private GameObject cloneTree(Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.layer = layer;
            copy.activeSelf_ = activeSelf_;
            copy.transform_.copyLocalFrom(transform_);
            copy.transform_.SetParent(parent, false);
            foreach (Component c in components_)
            {
                RectTransform rect = c as RectTransform;
                if (rect != null)
                {
                    RectTransform r = copy.useRectTransform();
                    r.sizeDelta = rect.sizeDelta;
                    r.pivot = rect.pivot;
                }
                if (c is Transform) continue;
                Component cc = c.cloneFor(copy);
                copy.components_.Add(cc);
                if (cc is MonoBehaviour) allBehaviours_.Add((MonoBehaviour)cc);
            }
            for (int i = 0; i < transform_.childCount; i++)
            {
                transform_.GetChild(i).gameObject.cloneTree(copy.transform_);
            }
            return copy;
        }
    }
}
