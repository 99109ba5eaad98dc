/*
 * Play-mode tests that load IAPManagerTestScene with mocked dependencies and check IAPManager
 * through the context's IIAPManager bean. Each test creates its mocks through TestUtils.Mock
 * before calling LoadScene, then waits before fetching the bean. The shared preference mock
 * returns no purchases and no expiry times unless a test builds its own. Tests assert the offers
 * listed per tab, the effect of an already purchased id, the level reward opened by a captured
 * scene-load handler, and the calls reaching the goods and analytics mocks after Buy.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.MainThread;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using NSubstitute.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Global.IAPManager.Test
{
	public class IAPManagerTest : BaseLoadSceneForTest
	{
		protected override string SceneName {
			get { return "IAPManagerTestScene"; }
		}

		[UnityTest]
		public IEnumerator BuyInAppWorks()
		{
			MockPreferenceManager();
			MockMainThreadExecutor();
			var goodsManager = TestUtils.Mock<IGoodsManagerForMock>();
			var analyticsManager = TestUtils.Mock<IAnalyticsManager>();
			yield return LoadScene();

			yield return new WaitForSeconds(2);
			var iapManager = context.GetBean<IIAPManager>();

			// Expects buying Credits to reach GiveUniversalReward(Money, 1) on the goods mock and
			// to send the CreditsEvent analytic id within half a second.
			iapManager.Buy("Credits", (e)=>{});
			yield return new WaitForSeconds(.5f);
			goodsManager.Received(1).GiveUniversalReward(GoodsType.Money, 1);
			analyticsManager.Received(1).SendEvent(AnalyticsEventType.InAppBuy, "CreditsEvent");
		}
		[UnityTest]
        public IEnumerator AlreadyBoughtOnTimeOffersDoesntShow()
        {
			MockMainThreadExecutor();
			var preferenceManager = TestUtils.Mock<IPreferenceManager>();
			// Stubbed here because this test builds its own preference mock instead of calling
			// MockPreferenceManager, and PostResolved loads this key too.
			preferenceManager.LoadValue(KeysContainer.InAppKeys.TimedIAPsExpireTime, Arg.Any<Dictionary<string, DateTime>>()).Returns(new Dictionary<string, DateTime>());
			var purchasedIaps = preferenceManager.LoadValue(KeysContainer.InAppKeys.PurchasedIAPs, Arg.Any<List<string>>());
            // With Credits marked purchased, the Credits tab is expected to come back empty.
            purchasedIaps.Returns(new List<string>(){"Credits"});

            yield return LoadScene();
			yield return new WaitForSeconds(2);
			var iapManager = context.GetBean<IIAPManager>();
            var credits = iapManager.GetInAppsOfType(IAPViewTab.Credits);
            Assert.AreEqual(credits.Count, 0);
		}

		[UnityTest]
		public IEnumerator LevelRewardsWorks()
        {
			MockMainThreadExecutor();
			MockPreferenceManager();
			MockInfoStashManager();
	        var loadSceneManager = TestUtils.Mock<ILoadSceneManager>();
	        Action<SceneEvent> loadSceneEvent = null;
	        // Captures the handler IAPManager registers in PostResolved so the test can fire a
	        // scene load by hand.
	        loadSceneManager.WhenForAnyArgs((manager) => manager.AddListener(new LoadSceneEvent(), Arg.Any<Action<SceneEvent>>(), Arg.Any<EventContextType>())).Do(info=> {
				if(info[0] is LoadSceneEvent) {
					loadSceneEvent = info[1] as Action<SceneEvent>;
				}
			});
            yield return LoadScene();
			yield return new WaitForSeconds(2f);
            var iapManager = context.GetBean<IIAPManager>();
            var rewardInfos = iapManager.GetInAppsOfType(IAPViewTab.Packages);
            Assert.AreEqual(rewardInfos.Count, 1);
            Assert.AreEqual(rewardInfos[0].Id, "Pack");
            // Fires the captured handler; with the info stash reporting a win in round 1, the
            // LevelReward offer is expected to join Pack in the Packages tab.
            loadSceneEvent(new LoadSceneEvent());
            rewardInfos = iapManager.GetInAppsOfType(IAPViewTab.Packages);
            Assert.AreEqual(rewardInfos.Count, 2);
            Assert.AreEqual(rewardInfos[1].Id, "LevelReward");
		}

		[UnityTest]
		public IEnumerator GetInAppListWorks()
		{
			MockMainThreadExecutor();
			MockPreferenceManager();
			yield return LoadScene();
			yield return new WaitForSeconds(2);

			var iapManager = context.GetBean<IIAPManager>();
			var credits = iapManager.GetInAppsOfType(IAPViewTab.Credits);
			Assert.AreEqual(credits.Count, 1);
			Assert.AreEqual(credits[0].Id, "Credits");
			var gems = iapManager.GetInAppsOfType(IAPViewTab.Gems);
			Assert.AreEqual(gems.Count, 1);
			Assert.AreEqual(gems[0].Id, "Gems");
			var packs = iapManager.GetInAppsOfType(IAPViewTab.Packages);
			Assert.AreEqual(packs.Count, 1);
			Assert.AreEqual(packs[0].Id, "Pack");
		}

		static void MockMainThreadExecutor()
        {
			var mainThreadExecutor = TestUtils.Mock<IMainThreadExecutor>();
			// Runs the passed action synchronously, but only for calls made with
			// EventContextType.Scene; calls with other contexts hit the mock's default and do
			// nothing.
			mainThreadExecutor.When((executor) => executor.Run(Arg.Any<Action>(), EventContextType.Scene))
			                  .Do(info => ((Action)info[0])());
		}

		/// <summary>
		/// Stubs both InAppKeys loads to empty collections whatever default argument the caller
		/// passes.
		/// </summary>
		static IPreferenceManager    MockPreferenceManager()
        {
			var preferenceManager = TestUtils.Mock<IPreferenceManager>();
			var purchasedIaps = preferenceManager.LoadValue(KeysContainer.InAppKeys.PurchasedIAPs, Arg.Any<List<string>>());
			purchasedIaps.Returns(new List<string>());
			var timedIAPsExpireTime = preferenceManager.LoadValue(KeysContainer.InAppKeys.TimedIAPsExpireTime, Arg.Any<Dictionary<string, DateTime>>());
			timedIAPsExpireTime.Returns(new Dictionary<string, DateTime>());

		    return preferenceManager;
		}

		static void MockInfoStashManager()
        {
			var infoStashManager = TestUtils.Mock<IInfoStashManager>();
			// Win status and round 1 are what OnSceneLoad and MissionCompleted read in
			// LevelRewardsWorks.
			infoStashManager.GetRoundStatus().Returns(RoundStatus.Win);
			infoStashManager.GetRoundID().Returns(1);
		}
	}
}
