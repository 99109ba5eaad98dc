using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Preference
{
    /// <summary>
    /// Makes the PlayerPrefs key of a value: the caller's key followed by the scene's serialization postfix.
    /// </summary>
    [Singleton]
    public class SerializationKeyBuilder : MonoBehaviour, ISerializationKeyBuilder
    {
        [SerializeField]
        private string serializationPostfix = string.Empty;

        public string GetSerializationPostfix()
        {
            return serializationPostfix;
        }

        public string BuildKey(string incKey)
        {
            return incKey + GetSerializationPostfix();
        }
    }
}
