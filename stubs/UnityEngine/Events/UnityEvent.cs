// Stand-in for UnityEngine.Events (the Unity engine is not on these machines): the UnityAction delegates and
// UnityEvent, whose runtime listeners are called in the order they were added.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        [NonSerialized]
        private readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        protected void Add(Delegate listener)
        {
            listeners.Add(listener);
        }

        protected void Remove(Delegate listener)
        {
            listeners.Remove(listener);
        }

        protected void InvokeAll(params object[] arguments)
        {
            foreach (Delegate listener in listeners.ToArray())
            {
                try
                {
                    listener.DynamicInvoke(arguments);
                }
                catch (TargetInvocationException exception)
                {
                    ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void Invoke()
        {
            InvokeAll();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokeAll(arg0);
        }
    }
}
