// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (the Unity engine is not on these machines): the
// component's GameObject and lookups, enabling, and Unity's messages (Awake, OnEnable, Start, OnDisable, OnDestroy)
// found by reflection on the component's class, as Unity finds them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public void GetComponents<T>(List<T> results)
        {
            gameObject.GetComponents(results);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInParent<T>(includeInactive);
        }

        internal static IEnumerable<Type> RequiredComponents(Type componentType)
        {
            return componentType.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>()
                .Select(required => required.m_Type0);
        }

        internal virtual void OnActivated()
        {
        }

        internal virtual void OnDeactivated()
        {
        }

        internal override void DestroyNow()
        {
            // Unity also refuses to destroy a Transform, but it logs an error saying so; this stub
            // returns without a word.
            if (IsDestroyed || this is Transform)
                return;
            if (gameObject.IsLive && gameObject.activeInHierarchy)
                OnDeactivated();
            DestroyComponent();
            gameObject.ComponentList.Remove(this);
        }

        internal virtual void DestroyComponent()
        {
            IsDestroyed = true;
        }
    }

    public class Behaviour : Component
    {
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        private bool isEnabled = true;

        internal bool Awoken { get; private set; }
        internal bool Started { get; set; }

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (!Awoken || !gameObject.IsLive || !gameObject.activeInHierarchy)
                    return;
                if (value)
                    Enable();
                else
                    Call("OnDisable");
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && !IsDestroyed && gameObject.activeInHierarchy && Awoken; }
        }

        internal override void OnActivated()
        {
            if (!Awoken)
            {
                Awoken = true;
                Call("Awake");
            }
            if (isEnabled && gameObject.activeInHierarchy && !IsDestroyed)
                Enable();
        }

        internal override void OnDeactivated()
        {
            if (isEnabled && Awoken)
                Call("OnDisable");
            EngineLoop.StopCoroutines(this);
        }

        internal override void DestroyComponent()
        {
            if (Awoken)
                Call("OnDestroy");
            EngineLoop.StopCoroutines(this);
            EngineLoop.CancelInvokes(this);
            base.DestroyComponent();
        }

        private void Enable()
        {
            Call("OnEnable");
            if (!Started)
                EngineLoop.ScheduleStart(this);
        }

        internal object Call(string message)
        {
            MethodInfo method = FindMessage(message, 0);
            if (method == null)
                return null;
            try
            {
                return method.Invoke(this, null);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
                return null;
            }
        }

        internal bool Message(string message, object argument)
        {
            MethodInfo method = FindMessage(message, 1) ?? FindMessage(message, 0);
            if (method == null)
                return false;
            try
            {
                method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
            }
            return true;
        }

        private MethodInfo FindMessage(string message, int parameterCount)
        {
            Dictionary<string, MethodInfo> methods;
            lock (Messages)
            {
                if (!Messages.TryGetValue(GetType(), out methods))
                    Messages[GetType()] = methods = new Dictionary<string, MethodInfo>();
                string key = message + "/" + parameterCount;
                MethodInfo method;
                if (!methods.TryGetValue(key, out method))
                {
                    for (Type type = GetType(); type != null && method == null; type = type.BaseType)
                        method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .FirstOrDefault(candidate => candidate.Name == message && candidate.GetParameters().Length == parameterCount && !candidate.IsGenericMethodDefinition);
                    methods[key] = method;
                }
                return method;
            }
        }
    }
}
