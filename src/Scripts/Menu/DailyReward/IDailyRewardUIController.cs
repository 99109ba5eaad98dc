/*
 * UI controller bean notified when the get-reward button is pressed.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.DailyReward
{
    public interface IDailyRewardUIController : IUIController, IBean
    {
        void GetRewardButtonPressed();
    }
}
