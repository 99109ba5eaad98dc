/*
 * Buys and installs weapon upgrades through the upgrade panel and the gun shop manager. A purchase
 * with coins starts a timed installation, whose finish time is kept in the preferences as DateTime
 * ticks. The level rises only when that time has passed or when gems skip the timer, while a
 * purchase with gems raises it at once. The goods manager holds the levels as one array per
 * weapon, indexed by upgrade slot.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Concept.Menu.Upgrade;
using NUnit.Framework;
using UnityEngine;

namespace Brarorix.Tests.Menu
{
    public class UpgradeTests : MenuTest
    {
        /// <summary>
        /// The weapon id of the equipped pistol; Bullet is the slot in its level array.
        /// </summary>
        private const int Pistol = 3;
        private const int Bullet = 2;

        [Test]
        public void An_upgrade_bought_with_coins_installs_after_its_timer_which_gems_skip_and_one_bought_with_gems_installs_at_once()
        {
            StartInMenu();
            IGoodsManager goods = Bean<IGoodsManager>();
            // Twenty gems pay for both the skip and the gem purchase below.
            goods.Crystalls = 20;
            Do("click DailyRewardView.Close");
            Do("click HomeView.PlayClick");
            Do("click LoadoutView.UpgradesButtonClicked");

            UpgradeView upgrade = Open<UpgradeView>();
            Assert.That(Text(upgrade, "weaponName"), Is.EqualTo("手枪"), "the equipped gun");
            Do("click UpgradeView.SelectUpgrade 2");
            // A base damage of 8.0, plus the 2.0 that the selected upgrade would add.
            Assert.That(Text(upgrade, "statsBlockHelper/Damage/Value"), Is.EqualTo("8.0+2.0"));
            Assert.That(Text(upgrade, "upgradeForCoinsHelper/Price"), Is.EqualTo("300"));
            Assert.That(Text(upgrade, "upgradeForCoinsHelper/Timer"), Is.EqualTo("01:00"));
            Assert.That(Text(upgrade, "upgradeForGemsHelper/Price"), Is.EqualTo("3"));

            Do("click UpgradeView.UpgradeForCoins");
            // 1000 less the price of 300.
            Assert.That(goods.Money, Is.EqualTo(700));
            Assert.That(goods.GetWeaponUpgradesLevels(Pistol)[Bullet], Is.EqualTo(0), "installing");
            // One frame after buying, the remaining time either still rounds to 01:00 or has
            // already dropped below it.
            Assert.That(Text(upgrade, "skipUpgradeHelper/Timer"), Does.StartWith("00:5").Or.EqualTo("01:00"));
            Assert.That(upgrade.transform.Find("upgradeForCoinsHelper").gameObject.activeSelf, Is.False);

            Do("click UpgradeView.SkipUpgradeTimer");
            // Skipping cost 2 gems and installed level 1 at once; the panel shows the stored level
            // plus one.
            Assert.That(goods.Crystalls, Is.EqualTo(18));
            Assert.That(goods.GetWeaponUpgradesLevels(Pistol)[Bullet], Is.EqualTo(1));
            Assert.That(Text(upgrade, "statsBlockHelper/Damage/Value"), Is.EqualTo("10.0+2.0"));
            Assert.That(Text(upgrade, "Bullet/UpgradeValue"), Is.EqualTo("Lv. 2"));

            Do("click UpgradeView.UpgradeForGems");
            // The next level cost 6 gems, taking the count from 18 to 12, and it is the last:
            // damage is 12.0 with nothing left to add.
            Assert.That(goods.Crystalls, Is.EqualTo(12));
            Assert.That(goods.GetWeaponUpgradesLevels(Pistol)[Bullet], Is.EqualTo(2));
            Assert.That(Text(upgrade, "statsBlockHelper/Damage/Value"), Is.EqualTo("12.0"));
            Assert.That(Text(upgrade, "Bullet/UpgradeValue"), Is.EqualTo("MAX!"));
            Assert.That(goods.GetEquippedWeapons()[1].Stats[1].Value, Is.EqualTo(12f), "the equipped gun is the upgraded one");
        }

        [Test]
        public void A_timed_install_completes_once_its_finish_time_has_passed_also_after_a_restart()
        {
            StartInMenu();
            Bean<IGunShopManager>().InstalUpgrade(Pistol, Bullet, 60f);
            // One frame after a 60 s install starts, between 59 and 60 seconds remain.
            Assert.That(Bean<IGunShopManager>().RemainingInstalationTime(Pistol, Bullet), Is.InRange(59, 60));
            Do("wait 5");
            // Five seconds of waiting leave the install unfinished.
            Assert.That(Bean<IGoodsManager>().GetWeaponUpgradesLevels(Pistol)[Bullet], Is.EqualTo(0));

            // Overwrites the saved in-progress set with a finish time one second in the past, so
            // the install is already due when the restart loads it.
            Bean<IPreferenceManager>().SaveValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades] + "InProgress",
                new HashSet<UpgradeProgressInfo> { new UpgradeProgressInfo(Pistol, Bullet, DateTime.Now.AddSeconds(-1).Ticks) });
            RestartInMenu();
            Do("wait 2");

            Assert.That(Bean<IGoodsManager>().GetWeaponUpgradesLevels(Pistol)[Bullet], Is.EqualTo(1));
            Assert.That(Bean<IGoodsManager>().GetUpgradesInProgress(), Is.Empty);
            // -1 means that no installation of that slot is running.
            Assert.That(Bean<IGunShopManager>().RemainingInstalationTime(Pistol, Bullet), Is.EqualTo(-1));
        }

        [Test]
        public void The_open_panel_shows_the_installation_s_timer_and_once_it_has_passed_the_installed_level()
        {
            StartInMenu();
            Do("click DailyRewardView.Close");
            Do("click HomeView.PlayClick");
            Do("click LoadoutView.UpgradesButtonClicked");
            // A 2 s install is started while the panel is open; selecting the slot afterwards
            // shows its timer.
            Bean<IGunShopManager>().InstalUpgrade(Pistol, Bullet, 2f);
            Do("click UpgradeView.SelectUpgrade 2");
            UpgradeView upgrade = Open<UpgradeView>();
            Assert.That(Text(upgrade, "skipUpgradeHelper/Timer"), Is.EqualTo("00:01"));
            Assert.That(Text(upgrade, "Bullet/UpgradeValue"), Is.EqualTo("Lv. 1"));

            // The finish time is in wall-clock ticks, so real time has to pass. The sleep covers
            // the second left, and the wait gives the panel frames to refresh.
            System.Threading.Thread.Sleep(1100);
            Do("wait 1");

            Assert.That(Text(upgrade, "Bullet/UpgradeValue"), Is.EqualTo("Lv. 2"));
            Assert.That(Text(upgrade, "statsBlockHelper/Damage/Value"), Is.EqualTo("10.0+2.0"));
            // With level 1 installed, buying the next level with coins is offered again.
            Assert.That(upgrade.transform.Find("upgradeForCoinsHelper").gameObject.activeSelf, Is.True, "the next level is for sale");
        }

        [Test]
        public void Without_a_running_timer_skipping_costs_nothing_and_an_upgrade_of_one_gun_leaves_the_others_as_they_were()
        {
            StartInMenu();
            IGoodsManager goods = Bean<IGoodsManager>();
            goods.Crystalls = 20;
            // A second gun, id 2, to check that its levels stay at zero.
            goods.AddBoughtWeapon(2);
            Do("click DailyRewardView.Close");
            Do("click HomeView.PlayClick");
            Do("click LoadoutView.UpgradesButtonClicked");
            Do("click UpgradeView.SelectUpgrade 2");

            // No install is running, so skipping takes no gems and changes no level.
            Do("click UpgradeView.SkipUpgradeTimer");
            Assert.That(goods.Crystalls, Is.EqualTo(20));
            Assert.That(goods.GetWeaponUpgradesLevels(Pistol)[Bullet], Is.EqualTo(0));

            Do("click UpgradeView.UpgradeForGems");
            // Only slot 2 of the pistol's six slots rose.
            Assert.That(goods.GetWeaponUpgradesLevels(Pistol), Is.EqualTo(new[] { 0, 0, 1, 0, 0, 0 }));
            Assert.That(goods.GetWeaponUpgradesLevels(2), Is.EqualTo(new[] { 0, 0, 0, 0, 0, 0 }));
            Assert.That(goods.GetWeaponUpgradesLevels(0), Is.EqualTo(new[] { 0, 0, 0, 0, 0, 0 }));
        }

        /// <summary>
        /// Reads the Text component at a path under the view; Find returns null for a missing path,
        /// and the call then throws.
        /// </summary>
        private static string Text(Component view, string path)
        {
            return view.transform.Find(path).GetComponent<UnityEngine.UI.Text>().text;
        }
    }
}
