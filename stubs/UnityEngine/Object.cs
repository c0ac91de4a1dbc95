// Stand-in for the engine: the base of every engine object, with the engine's "fake null" after Destroy and
// Instantiate that copies a whole object tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string m_name = string.Empty;
        internal bool m_destroyed;

        public HideFlags hideFlags { get; set; }

        public string name
        {
            get
            {
                GameObject go = this is Component ? ((Component)this).gameObject : this as GameObject;
                return go != null ? go.m_name : m_name;
            }
            set
            {
                GameObject go = this is Component ? ((Component)this).gameObject : this as GameObject;
                if (go != null)
                {
                    go.m_name = value;
                }
                else
                {
                    m_name = value;
                }
            }
        }

        /// <summary>
        /// A runtime hash code can repeat between live objects, unlike Unity, whose instance IDs
        /// are unique while the object exists.
        /// </summary>
        public int GetInstanceID()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            return (other == null || !ReferenceEquals(o, null)) && this == o;
        }

        public override int GetHashCode()
        {
            return GetInstanceID();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        #region Instantiate

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null);
        }

        /// <summary>
        /// Copies the whole tree of a GameObject or component (references inside the tree point at the copies) into
        /// the active scene, or under the parent with its local values; the copy is named "(Clone)".
        /// </summary>
        public static Object Instantiate(Object original, Transform parent)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject sourceRoot = original is Component ? ((Component)original).gameObject : original as GameObject;
            if (sourceRoot == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            GameObject root = CloneTree(sourceRoot, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            root.name = sourceRoot.name + "(Clone)";
            // Without a parent the copy takes the source's local position and rotation as its
            // world values, so the clone of a child source sits at its local offset, unlike Unity,
            // which keeps the original's world position and rotation.
            root.transform.localPosition = sourceRoot.transform.localPosition;
            root.transform.localRotation = sourceRoot.transform.localRotation;
            root.transform.localScale = sourceRoot.transform.localScale;
            Host.PlaceNewRoot(root);
            if (parent != null)
            {
                root.transform.SetParent(parent, false);
            }
            Host.Refresh(root);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform.GetType(), true);
            map[source] = copy;
            copy.layer = source.layer;
            copy.m_activeSelf = source.m_activeSelf;
            copy.hideFlags = source.hideFlags;
            foreach (Component component in source.m_components)
            {
                if (component is Transform)
                {
                    map[component] = copy.transform;
                    continue;
                }
                Component added = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(added);
                map[component] = added;
            }
            CopyFields(source.transform, copy.transform, map);
            foreach (Transform child in source.transform.m_children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.AttachTo(copy.transform);
                childCopy.transform.localPosition = child.localPosition;
                childCopy.transform.localRotation = child.localRotation;
                childCopy.transform.localScale = child.localScale;
            }
            return copy;
        }

        private static readonly object s_skip = new object();

        /// <summary>
        /// Copies what the engine serialises: public fields and [SerializeField] ones, not [NonSerialized] or
        /// read-only ones, through the whole class hierarchy.
        /// </summary>
        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || field.IsInitOnly || (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true)))
                    {
                        continue;
                    }
                    object value = CopyValue(field.GetValue(source), map);
                    if (value != s_skip)
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            Object engineObject = value as Object;
            if (!ReferenceEquals(engineObject, null))
            {
                Object copy;
                return map.TryGetValue(engineObject, out copy) ? copy : engineObject;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is string || value is Delegate || value is Type || value is MemberInfo)
            {
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object element = CopyValue(array.GetValue(i), map);
                    arrayCopy.SetValue(element == s_skip ? null : element, i);
                }
                return arrayCopy;
            }
            IList list = value as IList;
            if (list != null && type.IsGenericType)
            {
                IList listCopy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    object element = CopyValue(item, map);
                    listCopy.Add(element == s_skip ? null : element);
                }
                return listCopy;
            }
            if (type.IsSerializable && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return s_skip;
        }

        #endregion

        #region Destroy

        /// <summary>
        /// The object goes at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                Host.QueueDestroy(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                Host.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            if (go != null)
            {
                Host.MoveToDontDestroyOnLoad(go);
            }
        }

        #endregion
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            // No Awake or OnEnable is sent to the new object here, unlike Unity's CreateInstance,
            // which calls both.
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }
}
