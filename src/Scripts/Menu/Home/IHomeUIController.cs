/*
 * UI controller bean told when the news is switched, and in which direction.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Home
{
    public interface IHomeUIController : IUIController, IBean
    {
        void NewsSwitched(bool toRight);
    }
}
