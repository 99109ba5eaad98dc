/*
 * Joins IView and IBean as one type, adding no members.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Toolbar
{
    public interface IToolbarView : IView, IBean
    {
    }
}
