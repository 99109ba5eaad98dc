// Stand-in for FullSerializer's fsData (the library is not on these machines): one JSON value, held as a
// Newtonsoft.Json token. The real fsData reports its kind as an fsDataType, which src vendors; the stand-in cannot
// use it (src is built on top of these stubs), and src never asks for it.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public sealed class fsData
    {
        internal fsData(JToken token)
        {
            Token = token ?? JValue.CreateNull();
        }

        internal JToken Token { get; private set; }

        /// <summary>The value as compact JSON, as FullSerializer prints it.</summary>
        public override string ToString()
        {
            return Token.ToString(Formatting.None);
        }
    }
}
