/*
 * Returns a serialization postfix and builds keys from an incoming key.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Preference
{
    public interface ISerializationKeyBuilder: IBean
    {
        string GetSerializationPostfix();
        string BuildKey(string incKey);
    }
}
