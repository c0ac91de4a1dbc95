// Stand-in for the engine: components, behaviours and MonoBehaviour with its coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        // Message bookkeeping of the frame loop.
        internal bool m_awoken;
        internal bool m_enabledCalled;
        internal bool m_started;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        /// <summary>
        /// Whether this component takes part in messages; only behaviours can be switched off.
        /// </summary>
        internal virtual bool IsEnabled
        {
            get { return true; }
        }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled != value)
                {
                    m_enabled = value;
                    Host.Refresh(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && gameObject.activeInHierarchy; }
        }

        internal override bool IsEnabled
        {
            get { return m_enabled; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine at once up to its first yield; it then resumes once a frame after Update.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            Host.StartCoroutine(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.m_stopped = true;
            }
        }

        public void StopAllCoroutines()
        {
            Host.StopCoroutines(this);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_waitingFor;
        internal int m_yieldFrame;
        internal bool m_stopped;
        internal bool m_finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; }
        public int priority { get; set; }

        public AsyncOperation()
        {
            allowSceneActivation = true;
        }
    }
}
