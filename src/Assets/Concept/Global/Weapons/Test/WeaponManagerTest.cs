/*
 * Integration tests that load a test scene, take the weapon manager from its context and check the
 * stats it builds for weapon 666 and the bundle calls it makes for weapon 777. The expected
 * numbers come from the weapon database set up in that scene, so editing those assets changes what
 * these tests must assert.
 */
using System.Collections;
using Brarorix.Concept.Common.TestHelpers;
using static Brarorix.Concept.Global.KeysContainer;
using Brarorix.Concept.Global.NetworkResources;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Round.Player;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Global.Weapons.Test
{
    public class WeaponManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName { get { return "WeaponManagerTestScene"; } }
        [UnityTest]
        public IEnumerator Load_Weapon_With_Different_Upgrades()
        {
            yield return LoadScene(SceneName, LoadSceneMode.Single);

            var weaponManager = context.GetBean<IWeaponManager>();
            // An empty upgrade array applies no levels, so these are the base stats of the
            // database entry.
            var config = weaponManager.GetWeapon(666, new int[] { });

            Assert.That(config[WeaponStatType.Power], Is.EqualTo(1));
            Assert.That(config[WeaponStatType.Damage], Is.EqualTo(5));
            Assert.That(config[WeaponStatType.Stability], Is.EqualTo(10));
            Assert.That(config[WeaponStatType.FireRate], Is.EqualTo(1));

            // Three levels in each of the first three upgrades; FireRate stays 1, so none of those
            // levels add to it.
            int[] upgrades = { 3, 3, 3 };
            config = weaponManager.GetWeapon(666, upgrades);

            Assert.That(config[WeaponStatType.Power], Is.EqualTo(3));
            Assert.That(config[WeaponStatType.Damage], Is.EqualTo(35));
            Assert.That(config[WeaponStatType.Stability], Is.EqualTo(310));
            Assert.That(config[WeaponStatType.FireRate], Is.EqualTo(1));

            // Max upgrades apply every level each upgrade defines, which must raise Power from 1
            // to 30 with this scene's data.
            config = weaponManager.GetWeaponWithMaxUpgrades(666);
            Assert.That(config[WeaponStatType.Power], Is.EqualTo(30));
            Assert.That(config[WeaponStatType.Damage], Is.EqualTo(100));
            Assert.That(config[WeaponStatType.Stability], Is.EqualTo(313));
            Assert.That(config[WeaponStatType.FireRate], Is.EqualTo(1));
        }

        [UnityTest]
        public IEnumerator Load_Weapon_From_Bundle()
        {
            // The substitute is created before the scene loads, and the checks below expect the
            // manager to call it.
            var networkResourcesManager = TestUtils.Mock<INetworkResourcesManager>();
            yield return LoadScene(SceneName, LoadSceneMode.Single);

            var weaponManager = context.GetBean<IWeaponManager>();
            float progress;
            weaponManager.IsWeaponDownloaded(777, out progress);
            // Weapon 777 must need a download; otherwise the manager returns early without asking
            // for the bundle status.
            networkResourcesManager.Received().GetContentBundleDownloadedStatus(Arg.Any<string>(), out progress, true);

            weaponManager.GetWeaponWithMaxUpgrades(777);
            // Received() only checks for at least one call, although the manager requests two
            // models.
            networkResourcesManager.Received().GetObjectFromBundle<GameObject>(Arg.Any<string>(), Arg.Any<string>());
        }
    }
}
