/*
 * Combines IView and IBean into one interface and adds no members.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Energy
{
    public interface IEnergyView : IView, IBean
    {
    }
}
