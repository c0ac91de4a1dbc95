// Stand-in for the engine: UnityEvent. Persistent listeners are what a scene or prefab holds (the example sets
// them as the engine's scenes would); they are copied with Instantiate and point at the copies.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object Target;
        public MethodInfo Method;
        public object[] Arguments;
        public Delegate Call;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        private List<PersistentCall> m_persistentCalls = new List<PersistentCall>();
        private List<Delegate> m_calls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            m_calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            // Only the first equal delegate is dropped. Unity removes every runtime listener with
            // the same target and method.
            m_calls.Remove(call);
        }

        protected void AddPersistentCall(Delegate call, object[] arguments)
        {
            Object target = call.Target as Object;
            // A delegate whose target is not an engine Object is kept and called as is. Unity's
            // persistent calls can only name a method on an engine Object.
            m_persistentCalls.Add(new PersistentCall { Target = target, Method = target != null ? call.Method : null, Arguments = arguments, Call = target != null ? null : call });
        }

        /// <summary>
        /// A persistent call with a fixed argument, as the engine's inspector sets.
        /// </summary>
        public void AddPersistentListener<TArg>(UnityAction<TArg> call, TArg argument)
        {
            AddPersistentCall(call, new object[] { argument });
        }

        protected void InvokeAll(object[] args)
        {
            try
            {
                foreach (PersistentCall call in m_persistentCalls.ToArray())
                {
                    if (call.Target != null)
                    {
                        call.Method.Invoke(call.Target, call.Arguments ?? args);
                    }
                    else if (call.Call != null && ReferenceEquals(call.Target, null))
                    {
                        call.Call.DynamicInvoke(call.Arguments ?? args);
                    }
                }
                foreach (Delegate call in m_calls.ToArray())
                {
                    call.DynamicInvoke(args);
                }
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void AddPersistentListener(UnityAction call) { AddPersistentCall(call, null); }
        public void Invoke() { InvokeAll(new object[0]); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void AddPersistentListener(UnityAction<T0> call) { AddPersistentCall(call, null); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }
}
