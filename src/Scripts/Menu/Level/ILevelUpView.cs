/*
 * Level-up view showing level, progress toward the next threshold and an int reward, with an OK
 * click.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Level
{
    public interface ILevelUpView : IView, IBean
    {
        void UpdateLevel(int level, float progress, float nextThreshold);

        void UpdateReward(int rewardValue);

        void OkButtonClick();
    }
}
