// Stand-in for Unity's serialization rules (the Unity engine is not on these machines), which Instantiate (Cloner)
// and the data files of Resources follow: public and [SerializeField] instance fields, neither readonly nor
// [NonSerialized], of a serializable type (primitives, strings, enums, UnityEngine.Object references, [Serializable]
// classes and structs, arrays and List<> of those).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> Cache = new ConcurrentDictionary<Type, FieldInfo[]>();

        public static FieldInfo[] Of(Type type)
        {
            return Cache.GetOrAdd(type, Collect);
        }

        public static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
                return true;
            // An array of one-dimensional arrays or of lists counts as serializable here, and so
            // does a list of arrays or lists. Unity's serializer skips such nested containers, so
            // it would not keep or clone a field of that kind.
            if (type.IsArray)
                return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(type.GetGenericArguments()[0]);
            if (type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(type))
                return false;
            return type.IsDefined(typeof(SerializableAttribute), false) && (type.Namespace == null || !type.Namespace.StartsWith("System"));
        }

        /// <summary>As Unity's deserialization leaves them: no serialized string, array, list or plain class is null,
        /// down through the plain classes and the elements of the arrays and lists.</summary>
        public static void FillDefaults(object target, int depth = 0)
        {
            foreach (FieldInfo field in Of(target.GetType()))
            {
                Type type = field.FieldType;
                if (typeof(Object).IsAssignableFrom(type) || type.IsValueType)
                    continue;
                object value = field.GetValue(target);
                if (value == null)
                {
                    if (type == typeof(string))
                        value = "";
                    else if (type.IsArray)
                        value = Array.CreateInstance(type.GetElementType(), 0);
                    else if (depth < 7 && type.GetConstructor(Type.EmptyTypes) != null)
                        value = Activator.CreateInstance(type);
                    else
                        continue;
                    field.SetValue(target, value);
                }
                if (depth >= 7 || value is string)
                    continue;
                if (value is IList)
                {
                    foreach (object element in (IList)value)
                        if (element != null && !(element is Object) && !(element is string) && !element.GetType().IsValueType)
                            FillDefaults(element, depth + 1);
                }
                else
                    FillDefaults(value, depth + 1);
            }
        }

        private static FieldInfo[] Collect(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type current = type; current != null && current != typeof(Object) && current != typeof(object); current = current.BaseType)
                fields.InsertRange(0, current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(field => (field.IsPublic || field.IsDefined(typeof(SerializeField), true))
                        && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(field.FieldType)));
            return fields.ToArray();
        }
    }

    /// <summary>Instantiate: clones an object tree, its components' serialized fields, references inside the tree
    /// pointing at the clones.</summary>
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> placement)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceObject = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceObject == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            SceneManagement.SceneManager.MakingAssets = true;
            GameObject clone;
            try
            {
                clone = CloneTree(sourceObject, map);
            }
            finally
            {
                SceneManagement.SceneManager.MakingAssets = false;
            }
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            clone.name = sourceObject.name + "(Clone)";

            Transform cloneTransform = clone.transform;
            bool inWorldSpace = parent == null || worldPositionStays || placement != null;
            if (inWorldSpace)
            {
                cloneTransform.position = placement == null ? sourceObject.transform.position : placement.Item1;
                cloneTransform.rotation = placement == null ? sourceObject.transform.rotation : placement.Item2;
            }
            if (parent != null)
                cloneTransform.SetParent(parent, inWorldSpace);
            else
                clone.MoveToScene(SceneManagement.SceneManager.SceneForNewObjects);
            if (clone.IsLive && clone.activeInHierarchy)
                clone.Activate();
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.SetActive(source.activeSelf);
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            foreach (Component component in source.ComponentList)
            {
                if (component is Transform)
                {
                    if (component is RectTransform)
                        clone.AddComponent<RectTransform>();
                    clone.transform.CopyLocal((Transform)component);
                    map[component] = clone.transform;
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.Attach(copy);
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null)
                    ((Behaviour)copy).enabled = behaviour.enabled;
                map[component] = copy;
            }
            foreach (Transform child in source.transform.Children)
                CloneTree(child.gameObject, map).transform.SetParent(clone.transform, false);
            return clone;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in SerializedFields.Of(source.GetType()))
                field.SetValue(target, CloneValue(field.GetValue(source), map, 0));
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
                return null;
            Object unityObject = value as Object;
            if (!ReferenceEquals(unityObject, null))
            {
                Object mapped;
                return map.TryGetValue(unityObject, out mapped) ? mapped : unityObject;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string)
                return value;
            if (depth > 10)
                return null;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CloneValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            System.Collections.IList list = value as System.Collections.IList;
            if (list != null)
            {
                System.Collections.IList copy = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (object item in list)
                    copy.Add(CloneValue(item, map, depth + 1));
                return copy;
            }
            object plain = Activator.CreateInstance(type, true);
            foreach (FieldInfo field in SerializedFields.Of(type))
                field.SetValue(plain, CloneValue(field.GetValue(value), map, depth + 1));
            (plain as Events.UnityEventBase)?.CopyPersistentCalls((Events.UnityEventBase)value, target => CloneValue(target, map, depth + 1));
            return plain;
        }
    }
}
