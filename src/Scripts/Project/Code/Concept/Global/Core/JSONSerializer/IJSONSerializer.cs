using Brarorix.Injectro.Core;
using Brarorix.Injectro.Uninject;

namespace Brarorix.Concept.Global
{
    public interface IJSONSerializer: IBean
    {
        string Serialize(object obj);
        object Deserialize(string str);
        T Deserialize<T>(string str);
    }
}
