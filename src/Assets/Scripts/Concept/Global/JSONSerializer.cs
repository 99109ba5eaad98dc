/*
 * Converts objects to and from JSON text with FullSerializer. Each call creates its own
 * fsSerializer, so calls share no state.
 */
using UnityEngine;
using FullSerializer;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global
{
	[Singleton]
	public class JSONSerializer : MonoBehaviour, IJSONSerializer
	{
		public string Serialize(object obj) {
			var serializer = new fsSerializer();
			fsData data;
			serializer.TrySerialize(obj, out data);
			return data.ToString();
		}

		public object Deserialize(string str) {
			// Deserializes as object, so the result type comes from the JSON itself rather than
			// from the caller.
			return Deserialize<object>(str);
		}

		public T Deserialize<T>(string str) {
			fsData data = fsJsonParser.Parse(str);
			var deserializer = new fsSerializer();
			// result starts at default(T), which is what the caller gets if the deserializer fills
			// in nothing.
			T result = default(T);
			deserializer.TryDeserialize(data, ref result);
			return result;
		}
	}
}
