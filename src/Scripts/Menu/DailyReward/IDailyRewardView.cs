/*
 * Daily reward view: fills in per-day rewards, the availability state and a ready-made timer
 * string, shows an internet error, and clears itself.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using System.Collections.Generic;

namespace Brarorix.Concept.Menu.DailyReward
{
    public interface IDailyRewardView : IView, IBean
    {
        void SetRewards(List<DayRewardInfo> rewardList);
        void SetRewardAvailable(bool isAvailable);
        void SetTimer(string timerText);
        void SetInternetError();
        void Clear();
    }
}
