// Stand-in for the engine: Transform, the position, rotation and scale of an object in its hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        [SerializeField]
        private Vector3 m_localPosition = Vector3.zero;
        [SerializeField]
        private Quaternion m_localRotation = Quaternion.identity;
        [SerializeField]
        private Vector3 m_localScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.localToWorldMatrix.MultiplyPoint3x4(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
                return m_parent == null ? local : m_parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return localToWorldMatrix.inverse; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return localToWorldMatrix.MultiplyPoint3x4(point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return worldToLocalMatrix.MultiplyPoint3x4(point);
        }

        #region Hierarchy

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return m_parent == null ? this : m_parent.root; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        public void SetAsLastSibling()
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
                m_parent.m_children.Add(this);
            }
            else
            {
                List<GameObject> roots = Host.RootsOf(gameObject.m_rootScene);
                roots.Remove(gameObject);
                roots.Add(gameObject);
            }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>
        /// The object moves to its new parent's scene; unparented, it becomes a root of the scene it was in.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            SceneRecord scene = root.gameObject.m_rootScene;
            Detach();
            if (parent != null)
            {
                AttachTo(parent);
            }
            else
            {
                Host.AddRoot(scene, gameObject);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                m_localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            Host.Refresh(gameObject);
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        internal void Detach()
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
                m_parent = null;
            }
            else
            {
                Host.RemoveRoot(gameObject);
            }
        }

        internal void AttachTo(Transform parent)
        {
            m_parent = parent;
            parent.m_children.Add(this);
            gameObject.m_rootScene = null;
        }

        /// <summary>
        /// A RectTransform added to an object takes the place of its Transform.
        /// </summary>
        internal void ReplaceWith(Transform replacement)
        {
            replacement.m_gameObject = gameObject;
            replacement.m_parent = m_parent;
            replacement.m_localPosition = m_localPosition;
            replacement.m_localRotation = m_localRotation;
            replacement.m_localScale = m_localScale;
            replacement.m_children.AddRange(m_children);
            foreach (Transform child in m_children)
            {
                child.m_parent = replacement;
            }
            if (m_parent != null)
            {
                m_parent.m_children[m_parent.m_children.IndexOf(this)] = replacement;
            }
            gameObject.m_components[0] = replacement;
            m_destroyed = true;
        }

        /// <summary>
        /// The loop runs over a snapshot of the child list, so children that are reparented or
        /// removed during a foreach are all still visited, unlike Unity's enumerator, which reads
        /// the live list by index.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_children.ToArray().GetEnumerator();
        }

        #endregion
    }
}
