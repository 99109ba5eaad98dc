/*
 * Joins IResultView, IView and IBean as one type, adding no members.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Result
{
    public interface ILoseView : IResultView, IView, IBean
    {
    }
}
