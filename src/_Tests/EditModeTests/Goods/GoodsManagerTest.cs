/*
 * Play-mode tests that check the goods manager: how it loads and saves money, crystals, bought
 * weapons and weapon upgrades, its change events, and how it equips consumables. Each test builds
 * NSubstitute substitutes for the preference store and, where needed, the weapon and item
 * managers, then registers them before a scene is loaded. After the load it takes the goods
 * manager from the global context and asserts on its values and on the calls the substitutes
 * received. The two teardown methods clear the mock registry and destroy every root GameObject, so
 * each test starts without the last one's scene objects or substitutes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Brarorix.Concept.Common;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;

using NSubstitute;

using NUnit.Framework;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Global.Goods.Test
{
    public class GoodsManagerTest
    {
        #region Fields
        /// <summary>
        /// Scenes are loaded by name, so both names must match scenes that the scene manager can
        /// load.
        /// </summary>
        private const string FirstSceneName = "GoodsManagerTestScene";
        private const string SecondSceneName = "GoodsManagerTestScene2";
        /// <summary>
        /// Set only by LoadScene; tests read it after the load finishes.
        /// </summary>
        private GlobalContext globalContext;
        #endregion

        #region Public

        /// <summary>
        /// Coroutine that the tests yield on: it waits until the asynchronous load completes and
        /// then caches the context, so the context is never read before the scene is up.
        /// </summary>
        public IEnumerator LoadScene(string name)
        {
            var loadingScene = SceneManager.LoadSceneAsync(name);

            // Yielding null waits one frame per pass, so a test that yields this coroutine resumes
            // only after isDone is true.
            while (!loadingScene.isDone)
            {
                yield return null;
            }

            // Read after every load, including a second scene load, so later GetBean calls use
            // whatever instance is current at that point.
            globalContext = GlobalContext.Instance;
        }
        #endregion

        #region Tests
        /// <summary>
        /// Goods getter test
        /// </summary>
        [UnityTest]
        public IEnumerator Invoke_GoodsManager_LoadMoneyAndCrystalls()
        {
			// The substitute is registered before the scene loads, and the assertions depend on
			// the goods manager from that scene reading these canned values.
			var preferenceManager = Substitute.For<IPreferenceManager>();
			Mocks.Add<IPreferenceManager>(preferenceManager);

			// Returning info[1] hands back the default the manager passed as the second argument,
			// so the manager starts from its own default bought weapons and upgrades.
			preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons],
				Arg.Any<List<int>>()).Returns(info => info[1]);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades],
                Arg.Any<Dictionary<int, int[]>>()).Returns(info => info[1]);

			// Distinct values like 666 and 777 show that each property reads its own key; with one
			// shared value, swapped keys would still pass.
			preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.Money], Arg.Any<int>()).Returns(666);
			preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.Crystalls], Arg.Any<int>()).Returns(777);

			var weaponsManager = Substitute.For<IWeaponManager>();
			Mocks.Add<IWeaponManager>(weaponsManager);

            // Any weapon lookup returns a fresh, non-null config, so code that resolves bought
            // weapons gets a non-null result for any id.
            weaponsManager.GetWeapon(Arg.Any<int>(), Arg.Any<int[]>()).Returns(new WeaponConfig());

			// The substitutes must be in place before this load.
			yield return LoadScene(FirstSceneName);
            var goodsManager = globalContext.GetBean<IGoodsManager>();

            Assert.That(goodsManager.Money, Is.EqualTo(666));

            Assert.That(goodsManager.Crystalls, Is.EqualTo(777));

			// Received() without a count passes when at least one int load happened with any key.
			preferenceManager.Received().LoadValue(Arg.Any<string>(), Arg.Any<int>());

			yield return null;
        }

        /// <summary>
        /// Goods setter test
        /// </summary>
        [UnityTest]
        public IEnumerator Invoke_GoodsManager_SaveMoneyAndCrystalls()
        {
			var preferenceManager = Substitute.For<IPreferenceManager>();
			Mocks.Add<IPreferenceManager>(preferenceManager);

            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons],
			    Arg.Any<List<int>>()).Returns(info => info[1]);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades],
                Arg.Any<Dictionary<int, int[]>>()).Returns(info => info[1]);

			var weaponsManager = Substitute.For<IWeaponManager>();
			Mocks.Add<IWeaponManager>(weaponsManager);

            weaponsManager.GetWeapon(Arg.Any<int>(), Arg.Any<int[]>()).Returns(new WeaponConfig());

			yield return LoadScene(FirstSceneName);
            var goodsManager = globalContext.GetBean<IGoodsManager>();

            // Each assignment is expected to write through to the preference store at once, with
            // no separate save call.
            goodsManager.Money = 111;
            goodsManager.Crystalls = 222;

            // The key is matched with Arg.Any, so this checks only that 111 and 222 were each
            // saved under some key.
            preferenceManager.Received().SaveValue(Arg.Any<string>(), 111);
            preferenceManager.Received().SaveValue(Arg.Any<string>(), 222);
            yield return null;
        }

        /// <summary>
        /// Goods ChangeValue Method test
        /// </summary>
        [UnityTest]
        public IEnumerator Invoke_GoodsManager_ChangeMoney()
        {
			var preferenceManager = Substitute.For<IPreferenceManager>();
			Mocks.Add<IPreferenceManager>(preferenceManager);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons],
			    Arg.Any<List<int>>()).Returns(info => info[1]);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades],
                Arg.Any<Dictionary<int, int[]>>()).Returns(info => info[1]);

			var weaponsManager = Substitute.For<IWeaponManager>();
			Mocks.Add<IWeaponManager>(weaponsManager);

            weaponsManager.GetWeapon(Arg.Any<int>(), Arg.Any<int[]>()).Returns(new WeaponConfig());

			yield return LoadScene(FirstSceneName);
            var goodsManager = globalContext.GetBean<IGoodsManager>();
            // Money has no canned value in this test, so the substitute gives the int default of 0
            // unless the manager changes it.
            var startMoney = goodsManager.GetGoodsValue<int>(GoodsType.Money);

            // Each check accepts either the exact sum or the clamp bound, so it holds whatever
            // limits the manager uses; from 0, adding 500 gives 500 unless the maximum is lower.
            goodsManager.ChangeGoodsValue(GoodsType.Money, 500);
            Assert.That(goodsManager.GetGoodsValue<int>(GoodsType.Money),
                        Is.EqualTo(startMoney + 500).
                        Or.EqualTo(goodsManager.GetMaximumValue<int>(GoodsType.Money)));

            startMoney = goodsManager.GetGoodsValue<int>(GoodsType.Money);

            // Subtracting 999 from 500 would give -499; if the minimum is higher, such as 0, the
            // value must equal that minimum.
            goodsManager.ChangeGoodsValue(GoodsType.Money, -999);
            Assert.That(goodsManager.GetGoodsValue<int>(GoodsType.Money),
                        Is.EqualTo(startMoney - 999).
                        Or.EqualTo(goodsManager.GetMinimumValue<int>(GoodsType.Money)));

            startMoney = goodsManager.Money;

            goodsManager.Money += 1111;
            Assert.That(goodsManager.Money,
                        Is.EqualTo(startMoney + 1111).
                        Or.EqualTo(goodsManager.GetMaximumValue<int>(GoodsType.Money)));

            // Extremes of the int range must be clamped exactly to the manager's bounds, with no
            // wrap-around.
            goodsManager.Money = int.MaxValue;
            Assert.That(goodsManager.Money,
                        Is.EqualTo(goodsManager.GetMaximumValue<int>(GoodsType.Money)));

            // Setting int.MinValue must give exactly the reported minimum.
            goodsManager.Money = int.MinValue;
            Assert.That(goodsManager.Money,
                        Is.EqualTo(goodsManager.GetMinimumValue<int>(GoodsType.Money)));

            yield return null;
        }

        /// <summary>
        /// Goods change events tests
        /// </summary>
        [UnityTest]
        public IEnumerator Invoke_GoodsManager_ChangeEventTest()
        {
			var preferenceManager = Substitute.For<IPreferenceManager>();
			Mocks.Add<IPreferenceManager>(preferenceManager);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons],
			    Arg.Any<List<int>>()).Returns(info => info[1]);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades],
                Arg.Any<Dictionary<int, int[]>>()).Returns(info => info[1]);

			var weaponsManager = Substitute.For<IWeaponManager>();
			Mocks.Add<IWeaponManager>(weaponsManager);

            weaponsManager.GetWeapon(Arg.Any<int>(), Arg.Any<int[]>()).Returns(new WeaponConfig());

			yield return LoadScene(FirstSceneName);
            var goodsManager = globalContext.GetBean<IGoodsManager>();

            // Locals start from the current stored value, and the listeners below overwrite them
            // with the value each event carries.
            int money = goodsManager.GetGoodsValue<int>(GoodsType.Crystalls);
            int crystalls = goodsManager.GetGoodsValue<int>(GoodsType.Crystalls);
            goodsManager.AddListener(new GoodsEventMoney(),
                                     (moneyChange) => money = (int)moneyChange.GetValue(),
                                     EventContextType.Scene);
            goodsManager.AddListener(new GoodsEventCrystalls(),
                                     (crystallsChange) => crystalls = (int)crystallsChange.GetValue(),
                                     EventContextType.Scene);

            // After the increment, the money event must have fired with the new total, or the
            // local would still hold its start value.
            goodsManager.Money += 100;
            Assert.That(goodsManager.Money,
                        Is.EqualTo(money));

            // Crystals have not changed yet, so the crystal local still holds its start value and
            // must match the property.
            Assert.That(goodsManager.Crystalls,
                        Is.EqualTo(crystalls));

            // Two changes in a row: the local must end up with the value from the last event, the
            // net of both.
            goodsManager.Crystalls += 1000;
            goodsManager.Crystalls -= 100;

            Assert.That(goodsManager.Money,
                        Is.EqualTo(money));

            Assert.That(goodsManager.Crystalls,
                        Is.EqualTo(crystalls));

            yield return null;
        }

        /// <summary>
        /// Clean unnecessary listeners on  scene changing
        /// </summary>
        [UnityTest]
        public IEnumerator Invoke_GoodsManager_ClearEventsOnChangeScene()
        {
			var preferenceManager = Substitute.For<IPreferenceManager>();
			Mocks.Add<IPreferenceManager>(preferenceManager);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons],
			    Arg.Any<List<int>>()).Returns(info => info[1]);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades],
                Arg.Any<Dictionary<int, int[]>>()).Returns(info => info[1]);

			var weaponsManager = Substitute.For<IWeaponManager>();
			Mocks.Add<IWeaponManager>(weaponsManager);

            weaponsManager.GetWeapon(Arg.Any<int>(), Arg.Any<int[]>()).Returns(new WeaponConfig());

			yield return LoadScene(FirstSceneName);
            var goodsManager = globalContext.GetBean<IGoodsManager>();

            // Both start at 0; the scene-scoped listener should stop getting events once a new
            // scene loads, while the global one keeps getting them.
            int sceneMoney = 0;
            int globalMoney = 0;
            goodsManager.AddListener(new GoodsEventMoney(),
                                     (moneyChange) => sceneMoney = (int)moneyChange.GetValue(),
                                     EventContextType.Scene);
            goodsManager.AddListener(new GoodsEventMoney(),
                                     (moneyChange) => globalMoney = (int)moneyChange.GetValue(),
                                     EventContextType.Global);

            // The goodsManager reference from the first scene is still used after this load, so
            // the global listener must survive on that same instance.
            yield return LoadScene(SecondSceneName);

            goodsManager.Money += 100;

            // This holds only while Money after the +100 differs from the 0 that sceneMoney
            // started with, meaning the scene listener never ran.
            Assert.That(sceneMoney,
                        Is.Not.EqualTo(goodsManager.Money));

            // The global listener must still run after the scene change and carry the new total.
            Assert.That(globalMoney,
                        Is.EqualTo(goodsManager.Money));

            yield return null;
        }

        /// <summary>
        /// Bought weapon getter test
        /// </summary>
        [UnityTest]
        public IEnumerator Invoke_GoodsManager_GetBoughtWeapons()
        {
			var preferenceManager = Substitute.For<IPreferenceManager>();
			Mocks.Add<IPreferenceManager>(preferenceManager);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons],
			    Arg.Any<List<int>>()).Returns(info => info[1]);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades],
                Arg.Any<Dictionary<int, int[]>>()).Returns(info => info[1]);

			// No weapon-manager substitute is set up here; the check below relies only on the
			// default bought-weapons list.
			yield return LoadScene(FirstSceneName);
            var goodsManager = globalContext.GetBean<IGoodsManager>();

            var weapons = goodsManager.GetBoughtWeapons();
			preferenceManager.Received().LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons],
			    Arg.Any<List<int>>());

            // The load returns the manager's own default, so this passes only if that default list
            // is non-empty.
            Assert.That(weapons.Count, Is.Not.EqualTo(0));
            yield return null;
        }

        /// <summary>
        /// Bought weapon config getter test
        /// </summary>
        [UnityTest]
        public IEnumerator Invoke_GoodsManager_GetBoughtWeaponConfig()
        {
			var preferenceManager = Substitute.For<IPreferenceManager>();
			Mocks.Add<IPreferenceManager>(preferenceManager);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons],
			    Arg.Any<List<int>>()).Returns(info => info[1]);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades],
                Arg.Any<Dictionary<int, int[]>>()).Returns(info => info[1]);

			var weaponsManager = Substitute.For<IWeaponManager>();
			Mocks.Add<IWeaponManager>(weaponsManager);

            weaponsManager.GetWeapon(Arg.Any<int>(), Arg.Any<int[]>()).Returns(new WeaponConfig());

			yield return LoadScene(FirstSceneName);
            var goodsManager = globalContext.GetBean<IGoodsManager>();

            // Id 0 must be in the default bought list and resolve through the weapon substitute;
            // 312 must not be bought and must give null rather than throw.
            var weapon1 = goodsManager.GetBoughtWeaponConfig(0);
            var weapon2 = goodsManager.GetBoughtWeaponConfig(312);
			preferenceManager.Received().LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons],
			    Arg.Any<List<int>>());

            Assert.That(weapon1, Is.Not.Null);
            Assert.That(weapon2, Is.Null);
            yield return null;
        }

        /// <summary>
        /// Adding weapon to bought list test
        /// </summary>
        [UnityTest]
        public IEnumerator Invoke_GoodsManager_AddWeapon()
        {
			var preferenceManager = Substitute.For<IPreferenceManager>();
			Mocks.Add<IPreferenceManager>(preferenceManager);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons],
			    Arg.Any<List<int>>()).Returns(info => info[1]);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades],
                Arg.Any<Dictionary<int, int[]>>()).Returns(info => info[1]);

			yield return LoadScene(FirstSceneName);
            var goodsManager = globalContext.GetBean<IGoodsManager>();

            // An id that the event payload is checked for after the purchase.
            int weaponID = 3;

            bool weaponWasBought = false;
            // The bought-weapons event must carry the whole list as a List<int>; the cast throws
            // if another type is sent.
            goodsManager.AddListener(new GoodsEventBoughtWeapons(),
                                     (someEvent) => weaponWasBought = ((List<int>)someEvent.GetValue()).Contains(weaponID),
                                     EventContextType.Scene);

            goodsManager.AddBoughtWeapon(weaponID);
            Assert.That(weaponWasBought, Is.True);
			// Buying must also persist the list under the bought-weapons key.
			preferenceManager.Received().SaveValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons], Arg.Any<List<int>>());
            yield return null;
        }

        /// <summary>
        /// Get weapon upgrades test
        /// </summary>
        [UnityTest]
        public IEnumerator Invoke_GoodsManager_GetWeaponUpgrades()
        {
			var preferenceManager = Substitute.For<IPreferenceManager>();
			Mocks.Add<IPreferenceManager>(preferenceManager);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons],
			    Arg.Any<List<int>>()).Returns(info => info[1]);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades],
                Arg.Any<Dictionary<int, int[]>>()).Returns(info => info[1]);

			yield return LoadScene(FirstSceneName);
            var goodsManager = globalContext.GetBean<IGoodsManager>();

            var upgrades = goodsManager.GetWeaponUpgradesLevels(0);
            preferenceManager.Received().LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades],
			    Arg.Any<Dictionary<int, int[]>>());
			// The in-progress upgrades are stored under the bought-upgrades key with a suffix, and
			// reading levels must also load that set.
			preferenceManager.Received().LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades] + "InProgress",
			    Arg.Any<HashSet<UpgradeProgressInfo>>());

            // The default upgrade entry for weapon 0 must hold six levels, which the next test
            // indexes up to 5.
            Assert.That(upgrades.Length, Is.EqualTo(6));
            yield return null;
        }

        /// <summary>
        /// Get and change weapon upgrades test
        /// </summary>
        [UnityTest]
        public IEnumerator Invoke_GoodsManager_ChangeWeaponUpgrades()
        {
			var preferenceManager = Substitute.For<IPreferenceManager>();
			Mocks.Add<IPreferenceManager>(preferenceManager);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons],
			    Arg.Any<List<int>>()).Returns(info => info[1]);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades],
                Arg.Any<Dictionary<int, int[]>>()).Returns(info => info[1]);

			yield return LoadScene(FirstSceneName);
            var goodsManager = globalContext.GetBean<IGoodsManager>();

            var upgrades = goodsManager.GetWeaponUpgradesLevels(0);
            // Cloning keeps these edits from changing the array the manager returned, so the later
            // equality check compares with a separate array.
            var newUpgrades = upgrades.Clone() as int[];

            // Indexes up to 5 assume the six-level length checked in the previous test.
            newUpgrades[0] = 5;
            newUpgrades[2] = 6;
            newUpgrades[4] = 3;
            newUpgrades[5] = 2;

            // Checked before the change, so it covers the load at the first read, not one caused
            // by the change.
            preferenceManager.Received().LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades],
			    Arg.Any<Dictionary<int, int[]>>());

            goodsManager.ChangeWeaponUpgrades(0, newUpgrades);
            upgrades = goodsManager.GetWeaponUpgradesLevels(0);
            // NUnit compares arrays item by item here, so the stored levels must match the new
            // ones in every position.
            Assert.That(upgrades, Is.EqualTo(newUpgrades));

            preferenceManager.Received().SaveValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades],
			    Arg.Any<Dictionary<int, int[]>>());
            yield return null;
        }

        /// <summary>
        /// Check adding and removing weapon upgrade in list of upgrades
        /// </summary>
        [UnityTest]
        public IEnumerator Invoke_GoodsManager_AddAndRemoveUpgradesFromProgress()
        {
			var preferenceManager = Substitute.For<IPreferenceManager>();
			Mocks.Add<IPreferenceManager>(preferenceManager);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons],
			    Arg.Any<List<int>>()).Returns(info => info[1]);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades],
                Arg.Any<Dictionary<int, int[]>>()).Returns(info => info[1]);
			// This test also hands back the default in-progress set, so it starts from the
			// manager's own default set.
			preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades] + "InProgress",
			    Arg.Any<HashSet<UpgradeProgressInfo>>()).Returns(info => info[1]);

			yield return LoadScene(FirstSceneName);
            var goodsManager = globalContext.GetBean<IGoodsManager>();

            // The same instance is added, searched for and removed, so matching does not depend on
            // how UpgradeProgressInfo defines equality.
            var newUpgradeInfo = new UpgradeProgressInfo(10, 3, 1305L);
            goodsManager.AddUpgradeToProgressList(newUpgradeInfo);
            // The saved set is matched by a predicate, so the save must happen after the item is
            // in the set.
            preferenceManager.Received().SaveValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades] + "InProgress",
			    Arg.Is<HashSet<UpgradeProgressInfo>>(hs => hs.Contains(newUpgradeInfo)));

            var boughtUpgrades = goodsManager.GetUpgradesInProgress();
            // A count of 1 after one add means the default set is empty.
            Assert.That(boughtUpgrades.Count, Is.EqualTo(1));
            Assert.That(boughtUpgrades.Contains(newUpgradeInfo), Is.True);

            // Removal must take the item out of the set that GetUpgradesInProgress returns.
            goodsManager.RemoveUpgradeFromProgressList(newUpgradeInfo);
            boughtUpgrades = goodsManager.GetUpgradesInProgress();
            Assert.That(boughtUpgrades.Count, Is.EqualTo(0));
            Assert.That(boughtUpgrades.Contains(newUpgradeInfo), Is.False);
            yield return null;
        }

        [UnityTest]
        public IEnumerator AutoEquip_works()
        {
            // Substitutes here come from TestUtils.Mock; the stubs set up after this are the same
            // kind as in the other tests.
            var preferenceManager = TestUtils.Mock<IPreferenceManager>();

            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons],
			    Arg.Any<List<int>>()).Returns(info => info[1]);
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades],
                Arg.Any<Dictionary<int, int[]>>()).Returns(info => info[1]);
            // The equipped consumables also load from their default, so the auto-equip starts from
            // that default array.
            preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.EquipedConsumables],
                Arg.Any<GoodsType[]>()).Returns(info => info[1]);

            var itemManager = TestUtils.Mock<IItemManager>();
            // Only grenades are set up as usable in game; lookups for None give null, so other
            // slot values behave as nothing configured.
            itemManager.GetItemConfig(GoodsType.Grenades).
                        Returns(new ItemConfig { ItemUsageType = ItemUsageType.UseInGame });
            itemManager.GetItemConfig(GoodsType.None).Returns(info => null);

            var weaponsManager = TestUtils.Mock<IWeaponManager>();

            weaponsManager.GetWeapon(Arg.Any<int>(), Arg.Any<int[]>()).Returns(new WeaponConfig());

            yield return LoadScene(FirstSceneName);
            var goodsManager = globalContext.GetBean<IGoodsManager>();

            // Raising the grenade count from its loaded default is what should trigger the
            // auto-equip.
            goodsManager.Grenades += 1;

            // Received(1) asks for exactly one save of the equipped array; a second save or none
            // fails the test.
            preferenceManager.Received(1).
                              SaveValue(KeysContainer.GoodsKeys[GoodsType.EquipedConsumables],
                                        Arg.Any<GoodsType[]>());
        }
        #endregion

        #region Clear
        /// <summary>
        /// Empties the mock registry so a substitute from one test is not used in the next.
        /// </summary>
        [TearDown]
        public void ClearMocks()
        {
            Mocks.ClearMocks();
        }

        [TearDown]
        public void DestroyEveryObject()
        {
            // Returns only active objects, and only those without a parent are destroyed below;
            // destroying a root also destroys its children, so each object goes once.
            var allGameObjects = Object.FindObjectsOfType<GameObject>();
            int destroyedObjects = 0;

            foreach (var gameObject in allGameObjects)
            {
                if (gameObject.transform.parent == null)
                {
                    // Destroys at once instead of at the end of the frame, so the next test does
                    // not find these objects.
                    Object.DestroyImmediate(gameObject);
                    ++destroyedObjects;
                }
            }

            // Logs how many root objects were removed, to help find leftovers from a test.
            Debug.LogFormat("{0} objects destroyed", destroyedObjects);
        }
        #endregion
    }
}
