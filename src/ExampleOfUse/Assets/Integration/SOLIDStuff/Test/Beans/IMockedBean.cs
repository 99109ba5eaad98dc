/*
 * Declares a test bean whose DoWork takes nothing and returns nothing.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test
{
    public interface IMockedBean:IBean
    {
        void DoWork();
    }
}
