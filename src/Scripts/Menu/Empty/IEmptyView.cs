/*
 * Combines IView and IBean into one interface and adds no members.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Empty
{
    public interface IEmptyView : IView, IBean
    {
    }
}
