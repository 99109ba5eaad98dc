/*
 * Bean contract that answers whether a daily reward is available.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.DailyReward
{
    public interface IDailyRewardManager : IBean
    {
        bool RewardAvalible();
    }
}
