/*
 * Play-mode tests that load a scene and drive the gun shop UI controller through its featured
 * weapon, shop and upgrade flows. They check calls on substituted views and managers. SetUp builds
 * NSubstitute mocks and registers them through Mocks before each test body calls LoadScene. Each
 * test then finds the GunShopTestHelper and resolves the controller from context. The goods
 * manager mock writes set and change calls back into the Crystals and Money fields, so asserts on
 * those fields show what each purchase cost, and TearDown restores them afterwards.
 */
using NUnit.Framework;
using Brarorix.Injectro.Test.Integration;
using System.Collections;
using UnityEngine;
using UnityEngine.TestTools;
using System;
using NSubstitute;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Menu.FeaturedWeapon;
using Brarorix.Concept.Global.Preference;
using System.Collections.Generic;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.Upgrade;
using Brarorix.Concept.Menu.Equip;
using Brarorix.Concept.Menu.GunShop.Test;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Injectro.Core;
using Brarorix.Concept.Menu.YesOrNoDialog;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Global.Localization;
using System.Linq;
using static UnityEngine.Object;

namespace Brarorix.Concept.Menu.GunShop.Test
{
    public class GunShopUIControllerTest : BaseLoadSceneForTest
    {
        protected override string SceneName
        {
            get
            {
                return "GunShopUIControllerTestScene";
            }
        }

        /// <summary>
        /// Start balances for the crystal and money goods; the goods manager mock rewrites these
        /// fields when the controller sets or changes those goods values.
        /// </summary>
        private int Crystals = 1000;
        private int Money = 10000;
        private int upgradesInProgressCount;
        private GunShopTestHelper testHelper;
        private IUpgradeView upgradeView;
        private IGunShopView gunShopView;
        private IFeaturedWeaponView featuredWeaponView;
        private IEquipView equipView;
        private IGoodsManagerForMock goodsManager;
        private IGunShopManager gunShopManager;

        [UnityTest]
        public IEnumerator Invoke_GunShopUIController_FeaturedWeaponControls()
        {
            yield return LoadScene();
            // The helper is found only after loading; the mock lambdas read testHelper's weapon
            // database when they are called, not when they are set up.
            testHelper = FindObjectOfType<GunShopTestHelper>();

            IGunShopUIController gunShopUIController = context.GetBean<IGunShopUIController>();

            gunShopUIController.OnOpen();

            // OnOpen alone is expected to spend nothing.
            Assert.That(Crystals == 1000);
            Assert.That(Money == 10000);

            gunShopUIController.InitFeaturedWeaponPanel();
            gunShopUIController.BuyGunWithDiscaunt();

            // The discounted purchase is expected to cost 400 crystals, moving 1000 to 600, and no
            // money.
            Assert.That(Crystals == 600);
            Assert.That(Money == 10000);

            gunShopUIController.TapToDetailsButtonClicked();
            // Arg.Any accepts any weapon ID, so this only checks that the details button opens the
            // shop view.
            gunShopView.Received().OpenOnWeapon(Arg.Any<int>());
            yield return null;
        }

        [UnityTest]
        public IEnumerator Invoke_GunShopUIController_GunShopControlls()
        {
            yield return LoadScene();
            testHelper = FindObjectOfType<GunShopTestHelper>();

            IGunShopUIController gunShopUIController = context.GetBean<IGunShopUIController>();

            gunShopUIController.OnOpen();
            gunShopUIController.InitGunShopPanel();

            gunShopView.Received().RepaintChoiceGunTypePanel(Arg.Any<WeaponType>(), Arg.Any<Dictionary<WeaponType, string>>());
            gunShopView.Received().RepaintChoiceGunPanelView(Arg.Any<List<WeaponConfig>>());
            // Received(n) counts every call made so far, so InitGunShopPanel, GunTypeButtonClicked
            // and GunButtonClicked must each set the equipped and selected guns once, giving
            // running totals of 1, 2 and 3.
            gunShopView.Received(1).SetEquippedGuns(Arg.Any<WeaponConfig[]>());
            gunShopView.Received(1).SetSelectedGun(Arg.Any<WeaponConfig>(), Arg.Any<WeaponConfig>(), Arg.Any<bool>(), Arg.Any<bool>());

            gunShopUIController.GunTypeButtonClicked(WeaponType.Pistol);

            gunShopView.Received().RepaintChoiceGunTypePanel(Arg.Any<WeaponType>(), Arg.Any<Dictionary<WeaponType, string>>());
            gunShopView.Received().RepaintChoiceGunPanelView(Arg.Any<List<WeaponConfig>>());
            gunShopView.Received(2).SetEquippedGuns(Arg.Any<WeaponConfig[]>());
            gunShopView.Received(2).SetSelectedGun(Arg.Any<WeaponConfig>(), Arg.Any<WeaponConfig>(), Arg.Any<bool>(), Arg.Any<bool>());

            gunShopUIController.GunButtonClicked(0);
            gunShopView.Received(3).SetEquippedGuns(Arg.Any<WeaponConfig[]>());
            gunShopView.Received(3).SetSelectedGun(Arg.Any<WeaponConfig>(), Arg.Any<WeaponConfig>(), Arg.Any<bool>(), Arg.Any<bool>());

            // Weapon 0 is both bought and equipped in the mock, so Use is expected to open the
            // upgrade view for it.
            gunShopUIController.UseButtonClicked();
            upgradeView.Received().OpenOnWeapon(0);

            // Weapon 2 is bought but is not among the equipped weapons 0 and 1, so Use is expected
            // to offer equipping it.
            gunShopUIController.GunButtonClicked(2);
            gunShopUIController.UseButtonClicked();

            equipView.Received().OpenWeaponEquipOffer(2);

            Assert.That(Crystals == 1000);
            gunShopUIController.GunButtonClicked(3);
            // The gem purchase must record weapon 3 as bought and cost 100 crystals, moving 1000
            // to 900, without touching money.
            gunShopUIController.BuyForGemButtonClicked();

            goodsManager.Received().AddBoughtWeapon(3);
            Assert.That(Crystals == 900);
            Assert.That(Money == 10000);

            gunShopUIController.GunButtonClicked(4);
            // The gold purchase of weapon 4 is expected to cost 2000 money, moving 10000 to 8000.
            gunShopUIController.BuyForGoldButtonClicked();

            goodsManager.Received().AddBoughtWeapon(4);
            Assert.That(Money == 8000);

            yield return null;
        }

        [UnityTest]
        public IEnumerator Invoke_GunShopUIController_UpgradeControlls()
        {
            yield return LoadScene();
            testHelper = FindObjectOfType<GunShopTestHelper>();

            IGunShopUIController gunShopUIController = context.GetBean<IGunShopUIController>();

            gunShopUIController.OnOpen();
            gunShopUIController.InitUpgradePanelByID(0);
            // Opening the upgrade panel for weapon 0 must refresh the preview with some
            // GameObject.
            upgradeView.Received().UpdateWeaponPrewiew(Arg.Any<GameObject>());

            Assert.That(Money == 10000);
            Assert.That(Crystals == 1000);
            // No upgrade is selected yet, so both buy calls are expected to leave both balances
            // unchanged.
            gunShopUIController.BuyUpgradeWithCoins();
            gunShopUIController.BuyUpgradeWithGems();
            Assert.That(Money == 10000);
            Assert.That(Crystals == 1000);

            gunShopUIController.SelectUpgrade(1);
            Assert.That(Money == 10000);
            // With upgrade 1 selected, a coin purchase must install it on weapon 0 with 60f as the
            // third argument and cost 1000 money.
            gunShopUIController.BuyUpgradeWithCoins();

            gunShopManager.Received().InstalUpgrade(0, 1, 60f);
            Assert.That(Money == 9000);

            // Skipping must install the same upgrade again, passing 0 in place of 60f.
            gunShopUIController.SkipUpgradeTimer();
            gunShopManager.Received().InstalUpgrade(0, 1, 0);

            gunShopUIController.SelectUpgrade(2);
            Assert.That(Crystals == 1000);
            // A gem purchase of upgrade 2 must install it with 0 at once and cost 200 crystals.
            gunShopUIController.BuyUpgradeWithGems();
            
            gunShopManager.Received().InstalUpgrade(0, 2, 0);
            Assert.That(Crystals == 800);

            // Choosing weapon 4 for upgrade is expected to open the gun shop view.
            gunShopUIController.SelectWeaponForUpgrade(4);
            gunShopView.Received().Open();

            gunShopUIController.OpenEquipPanel();
            equipView.Received().OpenWeaponEquipOffer(Arg.Any<int>());
            yield return null;
        }

        /// <summary>
        /// Builds the goods manager substitute. Bought weapons are database entries 0 to 3 and
        /// equipped weapons are entries 0 and 1. Every weapon reports six upgrade levels at zero.
        /// </summary>
        private IGoodsManagerForMock CreateGoodsManagerMock()
        {
            IGoodsManagerForMock goodsManager = Substitute.For<IGoodsManagerForMock>();
            Mocks.Add<IGoodsManagerForMock>(goodsManager);

            // The lambda builds a fresh list on each call, so a caller that changes the list does
            // not alter later results.
            goodsManager.GetBoughtWeapons().Returns(ci =>
            {
                List<WeaponConfig> weapons = new List<WeaponConfig>();

                for (int i = 0; i < 4; i++)
                {
                    weapons.Add(new WeaponConfig(testHelper.TestWeaponDatabase.Weapons[i]));
                }

                return weapons;
            });

            goodsManager.GetEquippedWeapons().Returns(ci => new WeaponConfig[]
            {
                new WeaponConfig(testHelper.TestWeaponDatabase.Weapons[0]),
                new WeaponConfig(testHelper.TestWeaponDatabase.Weapons[1])
            });

            goodsManager.GetWeaponUpgradesLevels(Arg.Any<int>()).Returns(ci => new int[] { 0, 0, 0, 0, 0, 0 });

            goodsManager.GetGoodsValue<int>(GoodsType.Crystalls).Returns(Crystals);

            // SetGoodsValue replaces the field with its second argument, while ChangeGoodsValue
            // adds it; for example, a change of -100 moves 1000 crystals to 900.
            goodsManager.When(manager => manager.SetGoodsValue(GoodsType.Crystalls, Arg.Any<int>())).
                Do(args => Crystals = (int)args[1]);

            goodsManager.GetGoodsValue<int>(GoodsType.Money).Returns(Money);

            goodsManager.When(manager => manager.SetGoodsValue(GoodsType.Money, Arg.Any<int>())).
                Do(args => Money = (int)args[1]);

            goodsManager.When(manager => manager.ChangeGoodsValue(GoodsType.Crystalls, Arg.Any<int>())).
                Do(args => Crystals += (int)args[1]);

            goodsManager.When(manager => manager.ChangeGoodsValue(GoodsType.Money, Arg.Any<int>())).
                Do(args => Money += (int)args[1]);

            return goodsManager;
        }

        /// <summary>
        /// Stubs the time, weapon and yes/no popup services that the controller resolves alongside
        /// the other substitutes.
        /// </summary>
        private void CreateOtherMocks()
        {
            ITimeManager timeManager = Substitute.For<ITimeManager>();
            Mocks.Add<ITimeManager>(timeManager);

            timeManager.GetCurrentDateTime().Returns(arg => DateTime.Now);

            IWeaponManager weaponManager = Substitute.For<IWeaponManager>();
            Mocks.Add<IWeaponManager>(weaponManager);

            weaponManager.GetAllWeapons().Returns(arg => testHelper.TestWeaponDatabase.Weapons);
            // Six upgrade slots, each capped at 5, line up with the six zero levels returned by
            // the goods mock.
            weaponManager.GetUpgradeLimits().Returns(new int[] { 5, 5, 5, 5, 5, 5 });
            // GetWeapon ignores the upgrade array and returns the database entry at the given
            // index.
            weaponManager.GetWeapon(Arg.Any<int>(), Arg.Any<int[]>()).Returns(args => testHelper.TestWeaponDatabase.Weapons[(int)args[0]]);

            IYesOrNoPopupView yesOrNoView = Substitute.For<IYesOrNoPopupView>();
            Mocks.Add<IYesOrNoPopupView>(yesOrNoView);
            // The popup invokes the Action passed as its third argument at once, so any flow that
            // asks for confirmation carries on without input.
            yesOrNoView.When(view => view.OpenWithMessage(Arg.Any<string>(), Arg.Any<string>(), Arg.Any<Action>(), Arg.Any<Action>())).
                Do(args => ((Action)args[2]).Invoke());
        }

        private IGunShopManager CreateGunShopManagerMock()
        {
            IGunShopManager gunShopManager = Substitute.For<IGunShopManager>();
            Mocks.Add<IGunShopManager>(gunShopManager);

            gunShopManager.GetWeaponOnSale().Returns(5);
            gunShopManager.GetSaleValue().Returns(20);

            return gunShopManager;
        }

        [SetUp]
        public void TestSetUp()
        {
            upgradeView = Substitute.For<IUpgradeView>();
            Mocks.Add<IUpgradeView>(upgradeView);

            gunShopView = Substitute.For<IGunShopView>();
            Mocks.Add<IGunShopView>(gunShopView);

            featuredWeaponView = Substitute.For<IFeaturedWeaponView>();
            Mocks.Add<IFeaturedWeaponView>(featuredWeaponView);

            equipView = Substitute.For<IEquipView>();
            Mocks.Add<IEquipView>(equipView);

            goodsManager = CreateGoodsManagerMock();
            gunShopManager = CreateGunShopManagerMock();

            CreateOtherMocks();
        }

        [TearDown]
        public void ResetDefault()
        {
            Crystals = 1000;
            Money = 10000;
        }

    }
}
