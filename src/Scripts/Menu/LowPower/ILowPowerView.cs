/*
 * Joins IView and IBean as one type, adding no members.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.LowPower
{
    public interface ILowPowerView : IView, IBean
    {
    }
}
