/*
 * Converts objects to JSON strings and back, either untyped as object or typed through T.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global
{
    public interface IJSONSerializer: IBean
    {
        string Serialize(object obj);
        object Deserialize(string str);
        T Deserialize<T>(string str);
    }
}
