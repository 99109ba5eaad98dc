// Stand-in for UnityEngine.Events (the Unity engine is not on these machines): the UnityAction delegates and
// UnityEvent, whose persistent calls (those a scene file wires) and then runtime listeners are called in the order they
// were added.
using System;
using System.Collections.Generic;
using System.Linq;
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
        private readonly List<Delegate> persistentCalls = new List<Delegate>();

        [NonSerialized]
        private readonly List<Delegate> listeners = new List<Delegate>();

        public int GetPersistentEventCount()
        {
            return persistentCalls.Count;
        }

        public Object GetPersistentTarget(int index)
        {
            return persistentCalls[index].Target as Object;
        }

        public string GetPersistentMethodName(int index)
        {
            return persistentCalls[index].Method.Name;
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        protected void Add(Delegate listener)
        {
            listeners.Add(listener);
        }

        /// <summary>Stand-in only: a call that the scene file wires, as the editor's UnityEventTools.AddPersistentListener
        /// adds it; RemoveAllListeners keeps it.</summary>
        protected void AddPersistent(Delegate call)
        {
            persistentCalls.Add(call);
        }

        /// <summary>Stand-in only: an instantiated copy's persistent calls, each on the copy of its target.</summary>
        internal void CopyPersistentCalls(UnityEventBase source, Func<object, object> copyOf)
        {
            foreach (Delegate call in source.persistentCalls)
                persistentCalls.Add(call.Target is Object ? Delegate.CreateDelegate(call.GetType(), copyOf(call.Target), call.Method) : call);
        }

        protected void Remove(Delegate listener)
        {
            listeners.Remove(listener);
        }

        protected void InvokeAll(params object[] arguments)
        {
            foreach (Delegate listener in persistentCalls.Concat(listeners).ToArray())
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

        /// <summary>Stand-in only: see UnityEventBase.AddPersistent.</summary>
        public void AddPersistentListener(UnityAction call)
        {
            AddPersistent(call);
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

        /// <summary>Stand-in only: see UnityEventBase.AddPersistent.</summary>
        public void AddPersistentListener(UnityAction<T0> call)
        {
            AddPersistent(call);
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
