/*
 * Shared IBean interface; the three CollectionInject components implement it and inject arrays of
 * it.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test.Integration
{
    public interface ICollectionInject : IBean
    {
    }
}
