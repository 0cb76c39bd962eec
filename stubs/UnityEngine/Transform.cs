// Stand-in for UnityEngine's Transform and RectTransform: the hierarchy, local and world position
// and rotation (no scale), direction vectors and LookAt. UI objects get a RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        Transform _parent;
        internal readonly List<Transform> children = new();

        public Transform parent => _parent;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            Link(parent);
            if (worldPositionStays) { position = p; rotation = r; }
            Engine.Refresh(gameObject);
        }

        internal void Link(Transform parent)
        {
            _parent?.children.Remove(this);
            if (_parent == null) Engine.roots.Remove(gameObject);
            _parent = parent;
            if (parent == null) Engine.roots.Add(gameObject);
            else parent.children.Add(this);
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.magnitude > 0f) rotation = Quaternion.LookRotation(direction);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// These are independent fields with no anchors behind them. In Unity, sizeDelta and
        /// offsetMax are derived from the anchors, so setting one changes the other.
        /// </summary>
        public Vector2 sizeDelta;
        public Vector2 offsetMax;
    }
}
