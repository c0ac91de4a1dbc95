// Stand-in for the engine: GameObject, a named holder of components in a scene hierarchy.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal string m_name;
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        /// <summary>
        /// Only a root object holds its scene; children read their root's.
        /// </summary>
        internal SceneRecord m_rootScene;

        /// <summary>
        /// Any number is kept here. Unity takes only layers 0 to 31 and logs an error for others.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform), true)
        {
            Host.PlaceNewRoot(this);
        }

        public GameObject(string name, params Type[] components) : this(name, FindTransformType(components), true)
        {
            Host.PlaceNewRoot(this);
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        internal GameObject(string name, Type transformType, bool unplaced)
        {
            m_name = name;
            Attach((Component)Activator.CreateInstance(transformType, true));
        }

        private static Type FindTransformType(Type[] components)
        {
            foreach (Type type in components)
            {
                if (typeof(Transform).IsAssignableFrom(type))
                {
                    return type;
                }
            }
            return typeof(Transform);
        }

        internal void Attach(Component component)
        {
            component.m_gameObject = this;
            m_components.Add(component);
        }

        public Transform transform
        {
            get { return (Transform)m_components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Scene scene
        {
            get { return new Scene(transform.root.gameObject.m_rootScene); }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return m_activeSelf && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf != value)
            {
                m_activeSelf = value;
                Host.Refresh(this);
            }
        }

        /// <summary>
        /// Only the object's own name is compared. Unity also takes a path of parent and child
        /// names joined by slashes and matches it down the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (Transform t in Host.FindLive<Transform>())
            {
                if (t.name == name)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1 })
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            if (component is Transform)
            {
                transform.ReplaceWith((Transform)component);
                return component;
            }
            Attach(component);
            Host.Refresh(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_components)
            {
                if (component is T && !component.m_destroyed)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in m_components)
            {
                if (type.IsInstanceOfType(component) && !component.m_destroyed)
                {
                    return component;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            Collect(found, false, false);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        /// <summary>
        /// Depth first, this object first.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(found, true, includeInactive);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    T component = t.gameObject.GetComponent<T>();
                    if (component != null)
                    {
                        return component;
                    }
                }
            }
            return default(T);
        }

        /// <summary>
        /// This object is always searched; its children only when active, unless inactive ones are asked for.
        /// </summary>
        private void Collect<T>(List<T> found, bool children, bool includeInactive)
        {
            foreach (Component component in m_components)
            {
                if (component is T && !component.m_destroyed)
                {
                    found.Add((T)(object)component);
                }
            }
            if (children)
            {
                foreach (Transform child in transform.m_children)
                {
                    if (includeInactive || child.gameObject.activeInHierarchy)
                    {
                        child.gameObject.Collect(found, true, includeInactive);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Calls a one-argument message on every MonoBehaviour of this object, the engine's way of sending
        /// physics messages.
        /// </summary>
        internal void SendEngineMessage(string methodName, object argument)
        {
            foreach (Component component in m_components.ToArray())
            {
                if (component is MonoBehaviour && !component.m_destroyed)
                {
                    Host.Send(component, methodName, argument);
                }
            }
        }
    }
}
