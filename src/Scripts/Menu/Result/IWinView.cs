/*
 * Extends IResultView with a double-rewards button toggle and animation, and returns the
 * MissionReward shown.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Result
{
    public interface IWinView : IResultView, IView, IBean
    {
        void ToggleDoubleRewardsButton(bool status);

        void AnimateDoubleRewards();

        MissionReward GetShowedReward();
    }
}
