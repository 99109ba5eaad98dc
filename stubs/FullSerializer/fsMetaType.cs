// Stand-in for FullSerializer's fsMetaType and fsConfig defaults (the library is not on these machines), given to
// Newtonsoft.Json as its contract resolver. The members of a class or struct, its own and its base classes': public
// instance fields (readonly ones too) and fields marked [SerializeField], not [NonSerialized]; auto-properties with a
// public getter and a setter of any access; no indexers, statics or delegates. A class with no parameterless
// constructor is made without running one. Values that may be of a type other than their declared one go through
// fsInheritanceConverter, dictionaries whose keys are not text through fsDictionaryConverter (see fsConverters.cs).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Serialization;

namespace FullSerializer
{
    /// <summary>
    /// In this stub, fsMetaType is an internal Newtonsoft.Json contract resolver. FullSerializer's
    /// own fsMetaType is a public class reached through fsMetaType.Get, which exposes a type's
    /// Properties and can create instances.
    /// </summary>
    internal sealed class fsMetaType : DefaultContractResolver
    {
        private const BindingFlags DeclaredInstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly ConcurrentDictionary<Type, List<MemberInfo>> Members = new ConcurrentDictionary<Type, List<MemberInfo>>();

        public fsMetaType()
        {
            IgnoreSerializableAttribute = true;
            IgnoreSerializableInterface = true;
            IgnoreIsSpecifiedMembers = true;
            IgnoreShouldSerializeMembers = true;
        }

        /// <summary>Whether a value stored as this type may be of another type, and so carry "$type".</summary>
        public static bool MayHoldOtherTypes(Type storageType)
        {
            return !storageType.IsValueType && !storageType.IsSealed && !typeof(Type).IsAssignableFrom(storageType);
        }

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            return new List<MemberInfo>(Members.GetOrAdd(objectType, CollectMembers));
        }

        protected override JsonProperty CreateProperty(MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            property.ValueProvider = new ReflectionValueProvider(member);
            property.Readable = true;
            property.Writable = true;
            property.Ignored = false;
            if (MayHoldOtherTypes(property.PropertyType))
                property.Converter = new fsInheritanceConverter(property.PropertyType);
            return property;
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            if (!objectType.IsValueType && !objectType.IsAbstract && !objectType.IsInterface)
            {
                ConstructorInfo constructor = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                contract.CreatorParameters.Clear();
                if (constructor != null)
                    contract.OverrideCreator = arguments => constructor.Invoke(null);
                else
                    contract.OverrideCreator = arguments => RuntimeHelpers.GetUninitializedObject(objectType);
            }
            return contract;
        }

        protected override JsonArrayContract CreateArrayContract(Type objectType)
        {
            JsonArrayContract contract = base.CreateArrayContract(objectType);
            if (contract.CollectionItemType != null && MayHoldOtherTypes(contract.CollectionItemType))
                contract.ItemConverter = new fsInheritanceConverter(contract.CollectionItemType);
            return contract;
        }

        protected override JsonDictionaryContract CreateDictionaryContract(Type objectType)
        {
            JsonDictionaryContract contract = base.CreateDictionaryContract(objectType);
            if (contract.DictionaryKeyType == null || contract.DictionaryValueType == null)
                return contract;
            if (!fsDictionaryConverter.KeysAreText(contract.DictionaryKeyType))
                contract.Converter = new fsDictionaryConverter(contract.DictionaryKeyType, contract.DictionaryValueType);
            else if (MayHoldOtherTypes(contract.DictionaryValueType))
                contract.ItemConverter = new fsInheritanceConverter(contract.DictionaryValueType);
            return contract;
        }

        private static List<MemberInfo> CollectMembers(Type type)
        {
            List<MemberInfo> members = new List<MemberInfo>();
            HashSet<string> names = new HashSet<string>();
            for (Type current = type; current != null && current != typeof(object) && current != typeof(ValueType); current = current.BaseType)
            {
                foreach (MemberInfo member in current.GetMembers(DeclaredInstanceMembers))
                {
                    if (names.Contains(member.Name))
                        continue;
                    FieldInfo field = member as FieldInfo;
                    PropertyInfo property = member as PropertyInfo;
                    if ((field != null && IsSerializedField(field)) || (property != null && IsSerializedProperty(property)))
                    {
                        names.Add(member.Name);
                        members.Add(member);
                    }
                }
            }
            return members;
        }

        private static bool IsSerializedField(FieldInfo field)
        {
            if (field.IsDefined(typeof(CompilerGeneratedAttribute), false) || field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsLiteral)
                return false;
            if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                return false;
            return field.IsPublic || field.IsDefined(typeof(UnityEngine.SerializeField), true);
        }

        private static bool IsSerializedProperty(PropertyInfo property)
        {
            if (typeof(Delegate).IsAssignableFrom(property.PropertyType) || property.GetIndexParameters().Length > 0)
                return false;
            if (!property.CanRead || !property.CanWrite || property.GetGetMethod(false) == null)
                return false;
            return property.DeclaringType.GetField("<" + property.Name + ">k__BackingField", DeclaredInstanceMembers) != null;
        }
    }
}
