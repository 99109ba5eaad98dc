// Stand-in for UnityEngine.GameObject (the Unity engine is not on these machines): components, activation with
// Unity's messages, the scene it lives in, tags and the finds. A prefab is a GameObject that lives in no scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> All = new List<GameObject>();

        internal readonly List<Component> ComponentList = new List<Component>();
        private bool isActive = true;
        private Transform ownTransform;
        private string ownTag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool isRect = components.Any(type => typeof(RectTransform).IsAssignableFrom(type));
            ownTransform = isRect ? new RectTransform() : new Transform();
            Attach(ownTransform);
            SceneData = SceneManager.SceneForNewObjects;
            SceneData?.Roots.Add(this);
            All.Add(this);
            foreach (Type component in components)
                if (!typeof(Transform).IsAssignableFrom(component))
                    AddComponent(component);
        }

        /// <summary>Stand-in only: makes a prefab, an object of no scene that gets no messages until cloned.</summary>
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            SceneManager.MakingAssets = true;
            try
            {
                return new GameObject(name, components);
            }
            finally
            {
                SceneManager.MakingAssets = false;
            }
        }

        /// <summary>
        /// Gives a bare object named after the primitive type; Unity's CreatePrimitive also adds a
        /// MeshFilter, a MeshRenderer and a collider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            return new GameObject(type.ToString());
        }

        internal SceneData SceneData { get; set; }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Scene scene
        {
            get { return new Scene(SceneData); }
        }

        public bool activeSelf
        {
            get { return isActive; }
        }

        /// <summary>Unity's obsolete GameObject.active, which old projects still call.</summary>
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = ownTransform.parent;
                return isActive && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public string tag
        {
            get { return ownTag; }
            // Any string is stored here, unlike Unity, which throws when the tag is not defined in
            // the project's tag list.
            set { ownTag = value; }
        }

        /// <summary>
        /// Any int is stored in this stub, unlike Unity, which logs an error for layers outside 0
        /// to 31.
        /// </summary>
        public int layer { get; set; }

        internal bool IsLive
        {
            get { return !IsDestroyed && SceneData != null && SceneData.IsAwake; }
        }

        public bool CompareTag(string tag)
        {
            // A plain string compare: an undefined tag gives false with no message, whereas Unity
            // logs an error that the tag is not defined.
            return ownTag == tag;
        }

        public void SetActive(bool value)
        {
            if (isActive == value || IsDestroyed)
                return;
            bool wasActive = activeInHierarchy;
            isActive = value;
            if (!IsLive || wasActive == activeInHierarchy)
                return;
            if (value)
                Activate();
            else
                Deactivate();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(RectTransform).IsAssignableFrom(componentType))
            {
                if (!(ownTransform is RectTransform))
                    ownTransform = ownTransform.ChangeTo(new RectTransform());
                return ownTransform;
            }
            foreach (Type required in Component.RequiredComponents(componentType))
                if (GetComponent(required) == null)
                    AddComponent(required);
            Component component = (Component)Activator.CreateInstance(componentType, true);
            SerializedFields.FillDefaults(component);
            Attach(component);
            if (IsLive && activeInHierarchy)
                component.OnActivated();
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            if (component is Transform && ComponentList.Count > 0 && ComponentList[0] is Transform)
                ComponentList[0] = component;
            else
                ComponentList.Add(component);
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null)
                EngineLoop.Register(behaviour);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in ComponentList)
                if (type.IsInstanceOfType(component) && !component.IsDestroyed)
                    return component;
            return null;
        }

        public T[] GetComponents<T>()
        {
            return GetComponents(typeof(T)).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return ComponentList.Where(component => type.IsInstanceOfType(component) && !component.IsDestroyed).ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, found);
            return found.ToArray();
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            found.AddRange(GetComponents(type));
            foreach (Transform child in ownTransform.Children)
                child.gameObject.CollectInChildren(type, includeInactive, found);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            return GetComponentsInParent(type, includeInactive).FirstOrDefault();
        }

        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            for (Transform current = ownTransform; current != null; current = current.parent)
                if (includeInactive || current.gameObject.activeInHierarchy)
                    found.AddRange(current.gameObject.GetComponents(type));
            return found.ToArray();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component component in ComponentList.ToArray())
                received |= component is Behaviour && ((Behaviour)component).Message(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject root in SceneManager.LoadedScenes().SelectMany(scene => scene.Roots).ToArray())
            {
                GameObject found = root.FindActive(name);
                if (found != null)
                    return found;
            }
            return null;
        }

        private GameObject FindActive(string path)
        {
            if (!activeSelf)
                return null;
            if (path.Contains("/"))
            {
                string trimmed = path.TrimStart('/');
                int slash = trimmed.IndexOf('/');
                if (slash < 0 || trimmed.Substring(0, slash) != name)
                    return null;
                Transform child = ownTransform.Find(trimmed.Substring(slash + 1));
                return child != null && child.gameObject.activeInHierarchy ? child.gameObject : null;
            }
            if (name == path)
                return this;
            foreach (Transform child in ownTransform.Children)
            {
                GameObject found = child.gameObject.FindActive(path);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal static IEnumerable<GameObject> AllInScenes()
        {
            return All.Where(gameObject => !gameObject.IsDestroyed && gameObject.SceneData != null && gameObject.SceneData.IsLoaded).ToArray();
        }

        internal static void ForgetAll()
        {
            All.Clear();
        }

        internal void MoveToScene(SceneData target)
        {
            SceneData?.Roots.Remove(this);
            target?.Roots.Add(this);
            SetSceneInHierarchy(target);
        }

        internal void SetSceneInHierarchy(SceneData target)
        {
            SceneData = target;
            foreach (Transform child in ownTransform.Children)
                child.gameObject.SetSceneInHierarchy(target);
        }

        internal void Activate()
        {
            foreach (Component component in ComponentList.ToArray())
            {
                if (!activeInHierarchy)
                    return;
                component.OnActivated();
            }
            foreach (Transform child in ownTransform.Children.ToArray())
                if (child.gameObject.activeSelf && activeInHierarchy)
                    child.gameObject.Activate();
        }

        internal void Deactivate()
        {
            foreach (Component component in ComponentList.ToArray())
                component.OnDeactivated();
            foreach (Transform child in ownTransform.Children.ToArray())
                if (child.gameObject.activeSelf)
                    child.gameObject.Deactivate();
        }

        internal override void DestroyNow()
        {
            if (IsDestroyed)
                return;
            if (IsLive && activeInHierarchy)
                Deactivate();
            DestroyTree();
            if (ownTransform.parent != null)
                ownTransform.parent.Children.Remove(ownTransform);
            else
                SceneData?.Roots.Remove(this);
        }

        private void DestroyTree()
        {
            foreach (Transform child in ownTransform.Children.ToArray())
                child.gameObject.DestroyTree();
            foreach (Component component in ComponentList.ToArray())
                component.DestroyComponent();
            IsDestroyed = true;
            All.Remove(this);
        }
    }

    /// <summary>
    /// Unity's enum also has DontRequireReceiver (1). Without it here, SendMessage in this stub
    /// always logs an error when no behaviour receives the message.
    /// </summary>
    public enum SendMessageOptions
    {
        RequireReceiver = 0
    }
}
