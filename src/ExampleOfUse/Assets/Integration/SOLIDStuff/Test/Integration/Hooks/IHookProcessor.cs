/*
 * Declares a bean exposing PreReturned and PostResolved, both without arguments.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test.Integration.Hooks
{
    public interface IHookProcessor : IBean
    {
        void PreReturned();

        void PostResolved();
    }
}
