/*
 * Extends IBean and declares no members of its own.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test.Integration.Hooks
{
    public interface IHooksProto : IBean
    {
    }
}
