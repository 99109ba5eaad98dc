// Stand-in for FullSerializer's fsSerializer (the library is not on these machines): turns any object graph into
// fsData and back, handing the work to Newtonsoft.Json under FullSerializer's rules (see fsMetaType.cs and
// fsConverters.cs). As FullSerializer does, a value whose type is not the type it is stored as (an int stored as
// object, a List<> stored as IList<>) is written with its type, {"$content": value, "$type": "System.Int32"} or the
// object's own members plus "$type", and read back as that type. A member that cannot be written or read is left
// out and the rest of the object still done; a value that cannot be done at all fails the call.
// Unlike FullSerializer, a reference cycle is not written as "$ref": the member that closes it is left out.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public class fsSerializer
    {
        internal const string Key_InstanceType = "$type";
        internal const string Key_Content = "$content";

        private static readonly fsMetaType Contracts = new fsMetaType();

        [ThreadStatic]
        private static List<object> beingWritten;

        /// <summary>The serializer of the current TrySerialize: each value is written by a run of its own, as the
        /// proxy that Newtonsoft.Json hands a converter would take the value it converts for a loop on itself.</summary>
        [ThreadStatic]
        private static JsonSerializer currentSerializer;

        public fsResult TrySerialize<T>(T instance, out fsData data)
        {
            JsonSerializer outerSerializer = currentSerializer;
            try
            {
                currentSerializer = CreateJsonSerializer();
                data = new fsData(Write(instance, typeof(T), currentSerializer));
            }
            catch (Exception)
            {
                data = null;
            }
            finally
            {
                currentSerializer = outerSerializer;
            }
            return new fsResult();
        }

        public fsResult TryDeserialize<T>(fsData data, ref T instance)
        {
            try
            {
                object value = Read(data.Token, typeof(T), CreateJsonSerializer());
                instance = value == null ? default(T) : (T)value;
            }
            catch (Exception)
            {
            }
            return new fsResult();
        }

        /// <summary>One value as JSON, stored as storageType: with "$type" when it is of another type.</summary>
        internal static JToken Write(object value, Type storageType, JsonSerializer serializer)
        {
            if (value == null)
                return JValue.CreateNull();
            Type instanceType = value.GetType();
            bool tracked = !instanceType.IsValueType;
            if (tracked)
            {
                if (beingWritten == null)
                    beingWritten = new List<object>();
                if (beingWritten.Any(written => ReferenceEquals(written, value)))
                    throw new JsonSerializationException("Self referencing loop detected with an object of type " + instanceType.FullName + ".");
                beingWritten.Add(value);
            }
            try
            {
                JToken token = JToken.FromObject(value, currentSerializer ?? serializer);
                if (!NeedsTypeInformation(storageType, instanceType))
                    return token;
                JObject wrapped = token as JObject ?? new JObject(new JProperty(Key_Content, token));
                wrapped[Key_InstanceType] = instanceType.FullName;
                return wrapped;
            }
            finally
            {
                if (tracked)
                    beingWritten.RemoveAt(beingWritten.Count - 1);
            }
        }

        /// <summary>One value read as storageType, or as the type its "$type" names when that type fits.</summary>
        internal static object Read(JToken token, Type storageType, JsonSerializer serializer)
        {
            if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
                return storageType.IsValueType && Nullable.GetUnderlyingType(storageType) == null ? Activator.CreateInstance(storageType) : null;

            Type objectType = storageType;
            JObject dictionary = token as JObject;
            if (dictionary != null)
            {
                JValue typeName = dictionary[Key_InstanceType] as JValue;
                if (typeName != null && typeName.Type == JTokenType.String)
                {
                    Type specified = fsTypeCache.GetType((string)typeName);
                    if (specified != null && storageType.IsAssignableFrom(specified))
                        objectType = specified;
                    dictionary = new JObject(dictionary.Properties().Where(property => property.Name != Key_InstanceType));
                    token = dictionary;
                }
                JToken content;
                if (dictionary.TryGetValue(Key_Content, out content))
                    token = content;
            }

            if (objectType == typeof(object))
            {
                JValue plain = token as JValue;
                if (plain == null)
                    throw new JsonSerializationException("Cannot tell what object to make of " + token.Type + " data that names no \"$type\"");
                return plain.Value;
            }
            using (JTokenReader reader = new JTokenReader(token))
                return serializer.Deserialize(reader, objectType);
        }

        private static bool NeedsTypeInformation(Type storageType, Type instanceType)
        {
            return instanceType != storageType
                && instanceType != Nullable.GetUnderlyingType(storageType)
                && !typeof(Type).IsAssignableFrom(storageType)
                && instanceType.FullName != null;
        }

        private static JsonSerializer CreateJsonSerializer()
        {
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                ContractResolver = Contracts,
                Converters = { new StringEnumConverter() },
                ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                DateFormatString = "o",
                DateParseHandling = DateParseHandling.None,
                FloatParseHandling = FloatParseHandling.Double,
                MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                TypeNameHandling = TypeNameHandling.None
            };
            settings.Error = (sender, args) =>
            {
                if (args.CurrentObject != null)
                    args.ErrorContext.Handled = true;
            };
            return JsonSerializer.Create(settings);
        }
    }
}
