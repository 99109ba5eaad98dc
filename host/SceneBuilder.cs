using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Global.Tutorial;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Brarorix.Host
{
    /// <summary>
    /// Makes a scene's root objects as Unity's scene files hold them: the context first (Injectro's contexts run
    /// before the other scripts), then the [Singleton] classes and the views of the scene's namespaces; the
    /// serialized fields that the scene file would fill and that are left null get fresh widgets and the databases
    /// of src/Resources.
    /// </summary>
    public static class SceneBuilder
    {
        /// <summary>
        /// Read once: every type of the assembly that holds SceneContext.
        /// </summary>
        private static readonly Type[] GameTypes = typeof(SceneContext).Assembly.GetTypes();

        /// <summary>
        /// The component types being filled right now. A field of a type that is already being
        /// filled gets a component that stays unfilled, which ends self-referencing or cyclic
        /// fields.
        /// </summary>
        private static readonly HashSet<Type> Filling = new HashSet<Type>();

        /// <summary>
        /// The root is named after the context's type.
        /// </summary>
        public static T Context<T>() where T : SceneContext
        {
            return new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();
        }

        /// <summary>One active root per [Singleton] class of those namespaces.</summary>
        public static List<Component> Singletons(params string[] namespaces)
        {
            // The object is created active, so the component's Awake runs before Fill sets its
            // fields.
            return GameClasses(namespaces)
                .Where(type => type.IsDefined(typeof(SingletonAttribute), false))
                .Select(type => Fill(new GameObject(type.Name, type).GetComponent(type)))
                .ToList();
        }

        /// <summary>One active root per [Singleton] class given, of any namespace.</summary>
        public static List<Component> Singletons(params Type[] types)
        {
            return types.Select(type => Fill(new GameObject(type.Name, type).GetComponent(type))).ToList();
        }

        /// <summary>Beans that are not [Singleton] classes, on one inactive root that the context injects first and
        /// activates then (a scene file puts them under a preset object).</summary>
        public static GameObject Preset(SceneContext context, params Type[] types)
        {
            // types must hold at least one type, whose name the root takes.
            GameObject root = new GameObject(types[0].Name);
            // The root is made inactive before any component is added, so no Awake runs until the
            // context activates it after injection.
            root.SetActive(false);
            context.SingletonBeanPresetObjects.Add(root);
            foreach (Type type in types)
                Fill(root.AddComponent(type));
            return root;
        }

        /// <summary>The views of those namespaces, each a child of one inactive root that the context injects
        /// first and activates then, as Injectro wants its preset objects.</summary>
        public static List<Component> Views(SceneContext context, params string[] namespaces)
        {
            // Inactive for the same reason as Preset's root. Views are added under it with
            // worldPositionStays false.
            GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            canvas.SetActive(false);
            context.SingletonBeanPresetObjects.Add(canvas);
            List<Component> views = new List<Component>();
            foreach (Type type in GameClasses(namespaces).Where(type => typeof(IView).IsAssignableFrom(type)))
            {
                GameObject view = new GameObject(type.Name, typeof(RectTransform));
                view.transform.SetParent(canvas.transform, false);
                views.Add(Fill(view.AddComponent(type)));
            }
            return views;
        }

        /// <summary>The serialized fields left null: a widget, transform, object or game component becomes a fresh
        /// child named after the field (a prefab of its own, when the field's name says Prefab), filled likewise; a
        /// database is loaded from Resources by its class's name. The game's plain serialized classes (which Unity
        /// never leaves null) are filled likewise, their widgets under a child of their name.</summary>
        public static Component Fill(Component component)
        {
            Type componentType = component.GetType();
            // A type already being filled is returned as it is. The finally frees the type even
            // when filling throws.
            if (!Filling.Add(componentType))
                return component;
            try
            {
                Fill(component, component.transform);
            }
            finally
            {
                Filling.Remove(componentType);
            }
            return component;
        }

        /// <summary>A plain serialized object filled likewise, its widgets under parent.</summary>
        public static void Fill(object target, Transform parent)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                Type type = field.FieldType;
                object value = field.GetValue(target);
                // A plain [Serializable] class of the game that is already set gets its own child
                // named after the field. The child is made even when nothing inside needs filling.
                if (value != null && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly == typeof(SceneContext).Assembly)
                {
                    Fill(value, Child(parent, field.Name).transform);
                }
                else if (value == null && typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    // The asset in Resources named after the field's class. This stays null when
                    // no such asset exists.
                    field.SetValue(target, Resources.Load(type.Name, type));
                }
                else if (value == null && (type == typeof(GameObject) || IsWidget(type)))
                {
                    GameObject child = Holder(parent, field.Name);
                    // A GameObject field takes the holder itself. A widget field takes that
                    // component of the holder, so a Transform field gets the holder's
                    // RectTransform.
                    field.SetValue(target, type == typeof(GameObject) ? (object)child : Component(child, type));
                }
                else if (value == null && typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(SceneContext).Assembly)
                {
                    // Game components are filled in turn, with the Filling guard stopping cycles.
                    field.SetValue(target, Fill(Component(Holder(parent, field.Name), type)));
                }
            }
        }

        /// <summary>A prefab of its own when the field's name says Prefab, else a child.</summary>
        private static GameObject Holder(Transform parent, string fieldName)
        {
            // Case-sensitive: "itemPrefab" gives a prefab, "prefabItem" gives a child.
            return fieldName.Contains("Prefab") ? GameObject.CreatePrefab(fieldName, typeof(RectTransform)) : Child(parent, fieldName);
        }

        private static GameObject Child(Transform parent, string name)
        {
            GameObject child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent, false);
            return child;
        }

        /// <summary>The button's click as the scene wires it (a persistent call), with the click sound that the scene
        /// puts on it.</summary>
        public static Button Wire(Button button, UnityAction click, string sound = "UI/ButtonClick")
        {
            // Commands.Calls reads only persistent calls, so a click wired here is reached through
            // the button.
            button.onClick.AddPersistentListener(click);
            Set(button.gameObject.AddComponent<ButtonClickSound>(), "sound", sound);
            return button;
        }

        /// <summary>The tutorial's agent of that key on the control.</summary>
        public static T Agent<T>(Component control, string key) where T : BaseTutorialAgent
        {
            T agent = control.gameObject.AddComponent<T>();
            Set(agent, "agentKey", key);
            return agent;
        }

        /// <summary>A serialized field that the scene file sets, by its name.</summary>
        public static void Set(Component component, string fieldName, object value)
        {
            Field(component, fieldName).SetValue(component, value);
        }

        public static object Get(Component component, string fieldName)
        {
            return Field(component, fieldName).GetValue(component);
        }

        private static FieldInfo Field(Component component, string fieldName)
        {
            // Single throws when the class has no serialized field of that name, or more than one.
            return SerializedFields(component.GetType()).Single(field => field.Name == fieldName);
        }

        private static Component Component(GameObject gameObject, Type type)
        {
            // Reuses a component the holder already has, such as its RectTransform.
            return gameObject.GetComponent(type) ?? gameObject.AddComponent(type);
        }

        private static bool IsWidget(Type type)
        {
            return typeof(Transform).IsAssignableFrom(type) || type.Namespace == "UnityEngine.UI"
                || type == typeof(Canvas) || type == typeof(CanvasGroup) || type == typeof(Camera) || type == typeof(Animator);
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            // Walks up to, but not including, MonoBehaviour, so base-class fields come after the
            // derived ones. A field counts when it is public or [SerializeField], and not
            // [NonSerialized].
            for (Type current = type; current != null && current != typeof(MonoBehaviour); current = current.BaseType)
                foreach (FieldInfo field in current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsDefined(typeof(NonSerializedAttribute), false))
                        yield return field;
        }

        private static IEnumerable<Type> GameClasses(string[] namespaces)
        {
            // Concrete MonoBehaviours whose namespace equals a prefix or starts with prefix + ".".
            // The prefix "A.Round" takes "A.Round.Swarm" but not "A.RoundX". Namespaces containing
            // ".Test" are skipped.
            return GameTypes.Where(type => type.IsClass && !type.IsAbstract && type.Namespace != null
                && typeof(MonoBehaviour).IsAssignableFrom(type) && !type.Namespace.Contains(".Test")
                && namespaces.Any(prefix => type.Namespace == prefix || type.Namespace.StartsWith(prefix + ".")));
        }
    }
}
