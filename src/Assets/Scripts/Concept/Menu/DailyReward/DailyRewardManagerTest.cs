/*
 * Checks that the daily reward manager reports a reward as unavailable when the current time
 * equals the stored last-reward time, and as available once more than a day has passed. The time
 * and preference substitutes are set up before the scene loads.
 */
using System;
using System.Collections;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Menu.DailyReward.Test
{
    public class DailyRewardManagerTest: BaseLoadSceneForTest
    {

        protected override string SceneName
        {
            get { return "DailyRewardTestScene"; }
        }

        [UnityTest]
        public IEnumerator DailRewardManager_Check_Avaliable_Works()
        {
            var timeManager = TestUtils.Mock<ITimeManager>();
            var preferenceManager = TestUtils.Mock<IPreferenceManager>();
            // Every stored DateTime read returns the moment of the call, so the last reward
            // appears to have been claimed just now.
            preferenceManager.LoadValue<DateTime>(Arg.Any<string>(),Arg.Any<DateTime>())
                .Returns(info => DateTime.Now);

            yield return LoadScene();
            var manager = context.GetBean<IDailyRewardManager>();
            
            // No time has elapsed since the stored claim, so the test expects no reward.
            timeManager.GetCurrentDateTime().Returns(info => DateTime.Now);
            Assert.IsFalse(manager.RewardAvalible());

            // With 1.1 days elapsed (about 95040 seconds), the test expects the reward to be
            // available.
            timeManager.GetCurrentDateTime().Returns(info => DateTime.Now.AddDays(1.1));
            Assert.IsTrue(manager.RewardAvalible());
        }
    }
}
