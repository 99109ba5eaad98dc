/*
 * Reports whether a daily reward can be claimed by comparing the stored last-reward time with the
 * time manager's current time.
 */
using System;
using static Brarorix.Concept.Global.KeysContainer;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.DailyReward
{
    [Singleton]
    public class DailyRewardManager : MonoBehaviour, IDailyRewardManager
    {
        [Inject]
        private IPreferenceManager preferenceManager;
        [Inject]
        private ITimeManager timeManager;

        public bool RewardAvalible()
        {
            var lastRewardTime = preferenceManager.LoadValue<DateTime>(DailyRewardKeys.LastRewardDateTimeKey, DateTime.MinValue);
            var currentTime = timeManager.GetCurrentDateTime();

            // Needs strictly more than one day: 24 hours gives false, while 25 hours gives about
            // 1.04 and true; with no stored time, MinValue makes it true.
            return (currentTime - lastRewardTime).TotalDays > 1;
        }
    }
}
