/*
 * Unity play-mode tests for IGunShopManager. Each test registers NSubstitute mocks in Mocks, loads
 * the test scene and takes the manager from the context. The first test checks upgrade
 * installation: a zero duration is applied at once, while a two-second duration goes through the
 * in-progress list and is applied after the real time passes. The second checks the count
 * GetWeaponOnSale returns for given lists of bought and total weapons.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NSubstitute;
using NUnit.Framework;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Menu.GunShop.Test
{
    public class GunShopManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName
        {
            get { return "GunShopManagerTestScene"; }
        }

        [UnityTest]
        public IEnumerator Invoke_GunShopManager_InstalUpgrade()
        {
            var goodsManager = Substitute.For<IGoodsManagerForMock>();
            Mocks.Add<IGoodsManagerForMock>(goodsManager);
            // No upgrades are in progress at the start, and every weapon reports six upgrade
            // levels, all zero.
            goodsManager.GetUpgradesInProgress().Returns(args => new HashSet<UpgradeProgressInfo>());
            goodsManager.GetWeaponUpgradesLevels(Arg.Any<int>()).Returns(args => new[] {0, 0, 0, 0, 0, 0});

            var timeManager = Substitute.For<ITimeManager>();
            Mocks.Add<ITimeManager>(timeManager);
            // The real clock is used, so the timed upgrade below depends on actual elapsed
            // seconds.
            timeManager.GetCurrentDateTime().Returns(args => System.DateTime.Now);

            yield return LoadScene();

            var gunShopManager = context.GetBean<IGunShopManager>();
            // Weapon 0, upgrade index 2, zero duration: expected to change index 2 straight away
            // and report a remaining time of -1.
            gunShopManager.InstalUpgrade(0, 2, 0f);


            goodsManager.Received().ChangeWeaponUpgrades(Arg.Is<int>(0), Arg.Is<int[]>(x => x[2] != 0));
            Assert.That(gunShopManager.RemainingInstalationTime(0, 2), Is.EqualTo(-1));

            // A two-second duration on index 3 is expected to enter the progress list as (0, 3)
            // and report a positive remaining time.
            gunShopManager.InstalUpgrade(0, 3, 2);
            var progressInfo = new UpgradeProgressInfo(0, 3);
            goodsManager.Received()
                .AddUpgradeToProgressList(Arg.Is<UpgradeProgressInfo>(pi =>
                    pi.Equals(progressInfo)));

            Assert.That(gunShopManager.RemainingInstalationTime(0, 3), Is.GreaterThan(0));

            // Waits 0.1 s past the two-second duration before checking that the upgrade left the
            // list and was applied.
            yield return new WaitForSeconds(2.1f);

            goodsManager.Received()
                .RemoveUpgradeFromProgressList(Arg.Is<UpgradeProgressInfo>(pi =>
                    pi.Equals(progressInfo)));

            goodsManager.Received().ChangeWeaponUpgrades(Arg.Is<int>(0), Arg.Is<int[]>(x => x[3] != 0));
            yield return null;
        }

        [UnityTest]
        public IEnumerator Invoke_GunShopManager_GetWeaponOnSale()
        {
            var goodsManager = Substitute.For<IGoodsManagerForMock>();
            Mocks.Add<IGoodsManagerForMock>(goodsManager);
            goodsManager.GetUpgradesInProgress().Returns(args => new HashSet<UpgradeProgressInfo>());
            // Bought weapons have IDs 0 to 2.
            goodsManager.GetBoughtWeapons().Returns(args =>
            {
                                    var w = new List<WeaponConfig>();
                                    for (int i = 0; i < 3; i++)
                                    {
                                        var c = new WeaponConfig();
                                        c.ID = i;
                                        w.Add(c);
                                    }
                                    return w;                                
                                });

            var weaponManager = Substitute.For<IWeaponManager>();
            Mocks.Add<IWeaponManager>(weaponManager);
            // All weapons have IDs 0 to 3.
            weaponManager.GetAllWeapons().Returns(args =>
            {
                    var w = new List<WeaponConfig>();
                    for (int i = 0; i < 4; i++)
                    {
                        var c = new WeaponConfig();
                        c.ID = i;
                        w.Add(c);
                    }
                    return w.ToArray();                                
                });

            var timeManager = Substitute.For<ITimeManager>();
            Mocks.Add<ITimeManager>(timeManager);
            timeManager.GetCurrentDateTime().Returns(args => System.DateTime.Now);

            yield return LoadScene();

            var gunShopManager = context.GetBean<IGunShopManager>();

            // With four weapons in total and three bought, the manager is expected to report 3.
            Assert.That(gunShopManager.GetWeaponOnSale(), Is.EqualTo(3));

            yield return null;
        }
    }
}
