/*
 * Checks energy: its limit, refilling over time and the ways it is restored. A menu start holds 10
 * units. Watching the energy view's video gives a small battery, which restores one unit when used
 * from the item shop. One unit refills for each full five minutes since the saved last-refill
 * time, up to the maximum. RestoreEnergy fills to the maximum, which IncreaseMaxEnergy raises to
 * 12 here.
 */
using System;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.Energy;
using Brarorix.Concept.Menu.Reward;
using NUnit.Framework;

namespace Brarorix.Tests.Menu
{
    public class EnergyTests : MenuTest
    {
        private static readonly EnergyKeysContainer Keys = KeysContainer.EnergyKeys;

        [Test]
        public void The_energy_view_s_video_gives_a_small_battery_which_restores_a_unit_of_energy()
        {
            StartInMenu();
            Do("click DailyRewardView.Close");
            // The energy drops from 10 to 7 before the energy view opens.
            Bean<IEnergyManager>().ChangeEnergy(-3);
            Do("click ToolbarView.AddEnergyClick");

            Do("click EnergyView.WatchVideoClick");

            Assert.That(Bean<IGoodsManager>().GetGoodsValue<int>(GoodsType.SmallBattery), Is.EqualTo(1));
            Assert.That(Open<RewardView>(), Is.Not.Null);
            Do("click RewardView.AcceptClick");
            Do("click EnergyView.ChangeBatteriesClick");
            // The batteries button leads to the item shop, whose interaction uses the battery.
            Do("click ItemShopView.InteractionClick");
            // One battery restores one unit, 7 to 8, and is used up.
            Assert.That(Bean<IEnergyManager>().GetEnergyCount(), Is.EqualTo(8));
            Assert.That(Bean<IGoodsManager>().GetGoodsValue<int>(GoodsType.SmallBattery), Is.EqualTo(0));
        }

        [Test]
        public void Energy_refills_a_unit_each_five_minutes_up_to_the_maximum()
        {
            StartInMenu();
            IEnergyManager energy = Bean<IEnergyManager>();
            energy.ChangeEnergy(-5);
            // 10 - 5 leaves 5. Eleven minutes hold two full five-minute periods, giving 7, and the
            // leftover minute adds nothing.
            Bean<IPreferenceManager>().SaveValue(Keys.LastAutoRefillEnergyTime, DateTime.Now.AddMinutes(-11));

            // Thirty seconds of frames give the refill check time to run.
            Do("wait 30");
            Assert.That(energy.GetEnergyCount(), Is.EqualTo(7), "two periods have passed");

            // An hour holds twelve periods, more than the five units missing, so the energy stops
            // at 10.
            Bean<IPreferenceManager>().SaveValue(Keys.LastAutoRefillEnergyTime, DateTime.Now.AddHours(-1));
            Do("wait 30");
            Assert.That(energy.GetEnergyCount(), Is.EqualTo(10));
            Assert.That(energy.EnergyIsFull(), Is.True);
        }

        [Test]
        public void Restoring_fills_the_energy_to_its_maximum_which_an_increase_raises()
        {
            StartInMenu();
            IEnergyManager energy = Bean<IEnergyManager>();
            // From 1 unit, RestoreEnergy fills straight to the maximum of 10.
            energy.ChangeEnergy(-9);

            energy.RestoreEnergy();
            Assert.That(energy.GetEnergyCount(), Is.EqualTo(10));

            // After the increase, restoring fills to the new maximum of 12.
            energy.IncreaseMaxEnergy();
            energy.RestoreEnergy();
            Assert.That(energy.GetEnergyCount(), Is.EqualTo(12));
        }
    }
}
