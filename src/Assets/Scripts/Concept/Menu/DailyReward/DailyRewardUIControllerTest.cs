/*
 * Walks the claim flow through two full weeks, using substitutes for time, preferences, goods,
 * weapons and items. The preference defaults are the first week, day 0 and a last claim at
 * DateTime.MinValue. The expected GiveUniversalReward arguments (Money 0 to 6, then Crystalls 0 to
 * 6) come from the reward database in the test scene.
 */
using System.Collections;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Global.Weapons;
using NSubstitute;
using Brarorix.Injectro.Test.Integration;
using System;
using UnityEngine.TestTools;
using KeysContainer = Brarorix.Concept.Global.KeysContainer;

namespace Brarorix.Concept.Menu.DailyReward.Test
{
   public class DailyRewardUIControllerTest : BaseLoadSceneForTest
    {
        protected override string SceneName
        {
            get { return "DailyRewardTestScene"; }
        }

        [UnityTest]
        public IEnumerator Try_Get_Reward()
        {
            var timeManager = TestUtils.Mock<ITimeManager>();
            // A fixed value, unlike a lambda, so the clock stays at the test's start time until it
            // is stubbed again.
            timeManager.GetCurrentDateTime().Returns(DateTime.Now);

            var preferenceManager = TestUtils.Mock<IPreferenceManager>();
            var goodsManager = TestUtils.Mock<IGoodsManagerForMock>();

            var weaponManager = TestUtils.Mock<IWeaponManager>();
            weaponManager.GetWeaponWithMaxUpgrades(Arg.Any<int>()).Returns(new WeaponConfig());

            var itemManager = TestUtils.Mock<IItemManager>();
            itemManager.GetItemConfig(Arg.Any<GoodsType>()).Returns(new ItemConfig());
            
            // A last claim at DateTime.MinValue makes the first reward available immediately.
            preferenceManager.LoadValue<DateTime>(Arg.Any<string>(), Arg.Any<DateTime>()).Returns(info => DateTime.MinValue);
            preferenceManager.LoadValue<int>(KeysContainer.DailyRewardKeys.CurrentDayIndexKey,Arg.Any<int>()).Returns(0);
            preferenceManager.LoadValue<int>(KeysContainer.DailyRewardKeys.CurrentWeekIndexKey, Arg.Any<int>()).Returns(-1);

            yield return LoadScene();

            var controller = context.GetBean<IDailyRewardUIController>();

            controller.OnOpen();
            //检测第一个奖励
            controller.GetRewardButtonPressed();
            controller.OnClose();
            // The first claim is expected to grant Money with a count of 0 on day 0 of the first
            // week.
            goodsManager.Received(1).GiveUniversalReward(GoodsType.Money, 0);
            goodsManager.ClearReceivedCalls();
           
            //关闭之后再试一次 应该什么也不发生
            controller.OnOpen();
            // The first claim set the countdown to about one day, so this press is rejected and
            // nothing is granted.
            controller.GetRewardButtonPressed();
            controller.OnClose();
            goodsManager.DidNotReceive().GiveUniversalReward(Arg.Any<GoodsType>(), Arg.Any<int>());
            //检测接下来的奖励
            for (int i = 1; i < 7; i++)
            {
                goodsManager.ClearReceivedCalls();
                // DateTime.Now is read after the stored claim time, so the elapsed time is
                // slightly more than i days; the countdown turns slightly negative on open and the
                // claim succeeds.
                timeManager.GetCurrentDateTime().Returns(DateTime.Now.AddDays(i));
                controller.OnOpen();
                controller.GetRewardButtonPressed();
                controller.OnClose();
                goodsManager.Received(1).GiveUniversalReward(GoodsType.Money, i);
            }

           
            // After seven claims the day index passed 6 and a new week was chosen; every claim in
            // that week is expected to grant Crystalls.
            for (int i = 0; i < 7; i++)
            {
                goodsManager.ClearReceivedCalls();
                timeManager.GetCurrentDateTime().Returns(DateTime.Now.AddDays(7 + i));

                controller.OnOpen();
                controller.GetRewardButtonPressed();
                controller.OnClose();
                goodsManager.Received(1).GiveUniversalReward(GoodsType.Crystalls, i);
            }
        }
    }
}
