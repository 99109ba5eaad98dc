/*
 * Integration tests for the IAP UI controller. They replace the IAP, time and ads managers with
 * NSubstitute mocks, load a test scene, and resolve the controller from the context. Both tests
 * register their mocks before loading the scene. The mock IAP manager gives only the credits tab
 * an item, with id Credits, and the mock ads manager reports a reward ad as ready. One test checks
 * that an ad click on the gems tab runs a reward ad exactly once. The other checks that clicking
 * the Credits IAP calls Buy exactly once with that id.
 */
using System.Collections;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Menu.IAP.Test
{
    public class IAPControllerTest : BaseLoadSceneForTest
    {
        /// <summary>
        /// Kept as a field so a test can change the mocked time after setup.
        /// </summary>
        private ITimeManager timeManager;

        protected override string SceneName
        {
            get { return "IAPControllerTestScene"; }
        }

        [UnityTest]
        public IEnumerator RewardAdsIapWorks()
        {
            MockEverything();

            yield return LoadScene();

            var inAppController = context.GetBean<IIAPUIController>();
            var adsManager = context.GetBean<IAdsManager>();

            inAppController.OnOpen();
            inAppController.GemsButtonClicked();

            // Moves the mocked clock two minutes past the real time before the ad click, then
            // expects exactly one RunRewardAds call with any callback.
            timeManager.GetCurrentDateTime().Returns(System.DateTime.Now.AddSeconds(120));
            inAppController.AdsClicked(IAPViewTab.Gems, new System.Collections.Generic.List<IAPReward>());

            adsManager.Received(1).RunRewardAds(Arg.Any<System.Action<AdsResult>>());
        }

        [UnityTest]
        public IEnumerator RegularIapWorks()
        {
            MockEverything();

            // Created before the scene loads. The SetIAPs handler is attached after OnOpen, so its
            // assertion applies only to later SetIAPs calls.
            var inapView = global::Brarorix.Concept.Common.TestHelpers.TestUtils.Mock<IIAPView>();

            yield return LoadScene();

            var inAppController = context.GetBean<IIAPUIController>();
            var iiapManager = context.GetBean<IIAPManager>();

            inAppController.OnOpen();

            inapView.When(view => view.SetIAPs(Arg.Any<System.Collections.Generic.List<IAPInfo>>())).Do(
                info => Assert.AreEqual(((System.Collections.Generic.List<IAPInfo>)info[0])[0].Id, "Credits"));

            inAppController.IAPWithIdClicked("Credits");
            iiapManager.Received(1).Buy("Credits", Arg.Any<System.Action<IAPResultEvent>>());
        }

        /// <summary>
        /// Credits gets a single SingleIAP wrapped in IAPInfo, while gems and packages each get
        /// their own empty list. The time mock returns the current time until a test overrides it.
        /// </summary>
        private void MockEverything()
        {
            var creditList = new System.Collections.Generic.List<IAPInfo>
                {new IAPInfo(new SingleIAP {Id = "Credits"})};
            var emptyList = new System.Collections.Generic.List<IAPInfo>();
            var emptyPackagesList = new System.Collections.Generic.List<IAPInfo>();

            var iapManager = global::Brarorix.Concept.Common.TestHelpers.TestUtils.Mock<IIAPManager>();
            iapManager.GetInAppsOfType(IAPViewTab.Credits).Returns(creditList);
            iapManager.GetInAppsOfType(IAPViewTab.Gems).Returns(emptyList);
            iapManager.GetInAppsOfType(IAPViewTab.Packages).Returns(emptyPackagesList);

            timeManager = global::Brarorix.Concept.Common.TestHelpers.TestUtils.Mock<ITimeManager>();
            timeManager.GetCurrentDateTime().Returns(System.DateTime.Now);

            var adsManager = global::Brarorix.Concept.Common.TestHelpers.TestUtils.Mock<IAdsManager>();
            adsManager.IsRewardReady().Returns(true);
        }
    }
}
