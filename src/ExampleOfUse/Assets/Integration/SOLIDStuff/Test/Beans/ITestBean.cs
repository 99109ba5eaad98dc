/*
 * Declares a test bean whose DoWork2 returns a string.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test
{
    public interface ITestBean : IBean
    {
        string DoWork2();
    }
}
