// Stand-in for the Unity engine: Transform, a position, rotation and scale relative to a parent.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new();
        Transform m_Parent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent => m_Parent;

        /// <summary>
        /// Only world position and rotation are kept when worldPositionStays is true, unlike Unity,
        /// which also adjusts localScale to keep the world scale.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var (worldPosition, worldRotation) = (position, rotation);
            m_Parent?.children.Remove(this);
            m_Parent = parent;
            parent?.children.Add(this);
            if (!worldPositionStays) return;
            position = worldPosition;
            rotation = worldRotation;
        }

        public Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);

        public Vector3 position
        {
            get => m_Parent == null ? localPosition : m_Parent.position + m_Parent.rotation * Vector3.Scale(m_Parent.lossyScale, localPosition);
            set
            {
                if (m_Parent == null) { localPosition = value; return; }
                var scale = m_Parent.lossyScale;
                var local = Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position);
                localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
            }
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? localRotation : m_Parent.rotation * localRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>
        /// Only direct children with exactly this name match, whereas Unity's Find also takes a
        /// slash-separated path to a deeper descendant.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(child => child.name == n);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
    }
}
