// Part of the Unity stand-in: position, rotation and scale of a GameObject relative to its parent; world values are
// computed through the parents (world point = parent's world of (localPosition + localRotation * (localScale * p))).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, GetChild, lossyScale, TransformPoint and InverseTransformPoint are internal
    /// here, and localPosition and localRotation have no public property.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private Transform parent_;
        private readonly List<Transform> children_ = new List<Transform>();
        private Vector3 localPosition_ = Vector3.zero;
        private Quaternion localRotation_ = Quaternion.identity;
        private Vector3 localScale_ = Vector3.one;

        internal Transform() { }

        public Transform parent { get { return parent_; } set { SetParent(value, true); } }
        public int childCount { get { return children_.Count; } }
        internal Transform GetChild(int index) { return children_[index]; }
        /// <summary>
        /// This enumerates a copy of the children, so reparenting inside a foreach is not seen;
        /// Unity's enumerator reads the live children by index.
        /// </summary>
        public IEnumerator GetEnumerator() { return new List<Transform>(children_).GetEnumerator(); }

        public Vector3 localScale { get { return localScale_; } set { localScale_ = value; } }

        public Vector3 position
        {
            get { return parent_ == null ? localPosition_ : parent_.TransformPoint(localPosition_); }
            set { localPosition_ = parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent_ == null ? localRotation_ : parent_.rotation * localRotation_; }
            set { localRotation_ = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        internal Vector3 lossyScale
        {
            // This multiplies scales axis by axis and ignores rotation; Unity takes lossyScale
            // from the world matrix, so the two differ under a rotated, non-uniformly scaled
            // parent.
            get { return parent_ == null ? localScale_ : Vector3.Scale(parent_.lossyScale, localScale_); }
        }

        // Local point of this transform to world space.
        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPosition_ + localRotation_ * Vector3.Scale(localScale_, p);
            return parent_ == null ? inParent : parent_.TransformPoint(inParent);
        }

        // World point to this transform's local space.
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parent_ == null ? p : parent_.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation_) * (inParent - localPosition_);
            return new Vector3(Div(v.x, localScale_.x), Div(v.y, localScale_.y), Div(v.z, localScale_.z));
        }

        private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if (parent_ != null) parent_.children_.Remove(this);
            parent_ = newParent;
            if (parent_ != null) parent_.children_.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parent_ == null ? Vector3.one : parent_.lossyScale;
                localScale_ = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (parent_ != null && gameObject.activeInHierarchy) gameObject.awakeAll();
        }

        // Rotates by angle degrees about axis, given in world or local space.
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) localRotation_ = localRotation_ * q;
            else rotation = q * rotation;
        }

        // Turns the forward (+z) axis towards the world point, keeping world up (+y) as up.
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 f = (worldPosition - position).normalized;
            if (f == Vector3.zero) return;
            float yaw = Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg;
            float pitch = -Mathf.Atan2(f.y, Mathf.Sqrt(f.x * f.x + f.z * f.z)) * Mathf.Rad2Deg;
            rotation = Quaternion.Euler(pitch, yaw, 0f);
        }

        // Puts other in this transform's place among its parent's children and hands it the children.
        internal void replaceWith(Transform other)
        {
            other.parent_ = parent_;
            if (parent_ != null) parent_.children_[parent_.children_.IndexOf(this)] = other;
            foreach (Transform child in children_)
            {
                child.parent_ = other;
                other.children_.Add(child);
            }
            children_.Clear();
            parent_ = null;
        }

        internal void copyLocalFrom(Transform other)
        {
            localPosition_ = other.localPosition_;
            localRotation_ = other.localRotation_;
            localScale_ = other.localScale_;
        }
    }
}
