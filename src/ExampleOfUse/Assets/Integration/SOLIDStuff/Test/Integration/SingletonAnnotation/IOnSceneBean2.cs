/*
 * Extends IBean and declares no members of its own.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test.SingletonAnnotation
{
    public interface IOnSceneBean2 : IBean
    {
    }
}
