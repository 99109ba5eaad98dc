// Stand-in for two of FullSerializer's behaviours (the library is not on these machines), as Newtonsoft.Json
// converters. fsInheritanceConverter: a value kept where another type is declared (a field of type object, an
// interface, a base class) is written with its "$type" and read back as that type (fsSerializer's inheritance
// support). fsDictionaryConverter: a dictionary whose keys do not serialize as text is an array of
// {"Key": ..., "Value": ...} objects, an empty one {} (FullSerializer's fsDictionaryConverter); it reads the JSON
// object form too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    internal sealed class fsInheritanceConverter : JsonConverter
    {
        private readonly Type storageType;

        public fsInheritanceConverter(Type storageType)
        {
            this.storageType = storageType;
        }

        public override bool CanConvert(Type objectType)
        {
            return storageType.IsAssignableFrom(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            fsSerializer.Write(value, storageType, serializer).WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return fsSerializer.Read(JToken.Load(reader), storageType, serializer);
        }
    }

    internal sealed class fsDictionaryConverter : JsonConverter
    {
        private const string KeyName = "Key";
        private const string ValueName = "Value";

        private readonly Type keyType;
        private readonly Type valueType;

        public fsDictionaryConverter(Type keyType, Type valueType)
        {
            this.keyType = keyType;
            this.valueType = valueType;
        }

        /// <summary>Whether FullSerializer writes keys of this type as JSON strings, making the dictionary a JSON object.</summary>
        public static bool KeysAreText(Type keyType)
        {
            // This decides by the declared key type. FullSerializer decides after serializing the
            // keys, and writes the object form when every serialized key is a string.
            return keyType == typeof(string) || keyType.IsEnum || keyType == typeof(char) || keyType == typeof(DateTime)
                || keyType == typeof(DateTimeOffset) || keyType == typeof(TimeSpan) || keyType == typeof(Guid);
        }

        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            List<KeyValuePair<object, object>> entries = new List<KeyValuePair<object, object>>();
            PropertyInfo keyProperty = null;
            PropertyInfo valueProperty = null;
            foreach (object entry in (IEnumerable)value)
            {
                if (keyProperty == null)
                {
                    keyProperty = entry.GetType().GetProperty(KeyName);
                    valueProperty = entry.GetType().GetProperty(ValueName);
                }
                entries.Add(new KeyValuePair<object, object>(keyProperty.GetValue(entry), valueProperty.GetValue(entry)));
            }

            if (entries.Count == 0)
            {
                writer.WriteStartObject();
                writer.WriteEndObject();
                return;
            }
            writer.WriteStartArray();
            foreach (KeyValuePair<object, object> entry in entries)
            {
                writer.WriteStartObject();
                writer.WritePropertyName(KeyName);
                fsSerializer.Write(entry.Key, keyType, serializer).WriteTo(writer);
                writer.WritePropertyName(ValueName);
                fsSerializer.Write(entry.Value, valueType, serializer).WriteTo(writer);
                writer.WriteEndObject();
            }
            writer.WriteEndArray();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            if (token.Type == JTokenType.Null)
                return null;
            Type dictionaryType = objectType.IsInterface || objectType.IsAbstract
                ? typeof(Dictionary<,>).MakeGenericType(keyType, valueType)
                : objectType;
            object dictionary = Activator.CreateInstance(dictionaryType, true);

            JArray array = token as JArray;
            if (array != null)
            {
                foreach (JToken item in array)
                {
                    JObject pair = item as JObject;
                    if (pair == null)
                        throw new JsonSerializationException("A dictionary entry must be an object with " + KeyName + " and " + ValueName + ", not " + item.Type);
                    Add(dictionary, fsSerializer.Read(pair[KeyName], keyType, serializer), fsSerializer.Read(pair[ValueName], valueType, serializer));
                }
                return dictionary;
            }
            JObject properties = token as JObject;
            if (properties == null)
                throw new JsonSerializationException("A dictionary is an array or an object, not " + token.Type);
            foreach (JProperty property in properties.Properties())
                if (!property.Name.StartsWith("$"))
                    Add(dictionary, fsSerializer.Read(new JValue(property.Name), keyType, serializer), fsSerializer.Read(property.Value, valueType, serializer));
            return dictionary;
        }

        private static void Add(object dictionary, object key, object value)
        {
            IDictionary plain = dictionary as IDictionary;
            if (plain != null)
            {
                plain[key] = value;
                return;
            }
            MethodInfo add = dictionary.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(method => method.Name == "Add" && method.GetParameters().Length == 2);
            if (add == null)
                throw new JsonSerializationException("Cannot add entries to a " + dictionary.GetType());
            add.Invoke(dictionary, new[] { key, value });
        }
    }
}
