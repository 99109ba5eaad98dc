/*
 * Declares a test bean whose DoWorkForTwo returns a string.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test
{
    public interface ITestBeanTwo : IBean
    {
        string DoWorkForTwo();
    }
}
