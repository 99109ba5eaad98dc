/*
 * One day's rewards and whether they were accepted; Rewards, a reference field, is null in a
 * default struct.
 */
using System.Collections.Generic;

namespace Brarorix.Concept.Menu.DailyReward
{
    public struct DayRewardInfo
    {
        public bool IsAccepted;
        public List<RewardInfo> Rewards;
    }
}
