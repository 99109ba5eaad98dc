/*
 * Play-mode tests that load a test scene with substituted item and goods managers and drive
 * IItemShopUIController directly, checking purchases, equip offers and battery use. Each test
 * calls CreateMocks before LoadScene so the substitutes are registered before the scene's context
 * resolves them. The item manager substitute supplies five fixed configs. The goods manager
 * reports a balance of 5 for every goods type, so the 1-priced items are affordable and the
 * 100-gold one is not.
 */
using System.Collections;
using System.Collections.Generic;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Injectro.Test.Integration;
using Brarorix.Injectro.Core;
using UnityEngine.TestTools;
using NSubstitute;
using Brarorix.Concept.Menu.Equip;
using Brarorix.Concept.Menu.Energy;

namespace Brarorix.Concept.Menu.Items.Test
{
    public class ItemShopUIControllerTest : BaseLoadSceneForTest
    {
        /// <summary>
        /// Used only as the ref argument expression in the WhenForAnyArgs setup; its value is
        /// ignored.
        /// </summary>
        private List<ItemConfig> refList;

        /// <summary>
        /// Order matters: AmmoBag is first, and the tests expect OnOpen to select it without an
        /// explicit SelectItem.
        /// </summary>
        private readonly ItemConfig[] testConfigs = new ItemConfig[]
        {
            new ItemConfig
            {
                ItemType = GoodsType.AmmoBag,
                ItemUsageType = ItemUsageType.UseInGame,
                GoldPrice = 1
            },

            new ItemConfig
            {
                ItemType = GoodsType.BronzeCrate,
                ItemUsageType = ItemUsageType.UseInMenu,
                GemPrice = 1
            },

            new ItemConfig
            {
                ItemType = GoodsType.HealthPacks,
                ItemUsageType = ItemUsageType.UseInGame,
                GoldPrice = 100
            },

            new ItemConfig
            {
                ItemType = GoodsType.SmallBattery,
                ItemUsageType = ItemUsageType.UseInMenu,
                GoldPrice = 1000
            },
            new ItemConfig
            {
                ItemType = GoodsType.BigBattery,
                ItemUsageType = ItemUsageType.UseInMenu,
                GoldPrice = 2000
            }
        };

        protected override string SceneName
        {
            get { return "ItemShopUIControllerTestScene"; }
        }

        [UnityTest]
        public IEnumerator Buy_And_NotBuy_Items()
        {
            CreateMocks();

            yield return LoadScene();

            var controller = context.GetBean<IItemShopUIController>();
            var goodsManager = context.GetBean<IGoodsManagerForMock>();

            controller.OnOpen();

            // There is no SelectItem before this call, so the purchase applies to AmmoBag, the
            // item OnOpen selected. It should add one AmmoBag and take 1 Money for its gold price
            // of 1.
            controller.Buy(false);

            goodsManager.Received().ChangeGoodsValue(GoodsType.AmmoBag, 1);
            goodsManager.Received().ChangeGoodsValue(GoodsType.Money, -1);
            goodsManager.DidNotReceive().ChangeGoodsValue(GoodsType.Crystalls, Arg.Any<int>());

            // Resets the recorded calls so the next checks only see the next purchase.
            goodsManager.ClearReceivedCalls();

            controller.SelectItem(GoodsType.BronzeCrate);

            // BronzeCrate has only a gem price of 1, so buying with gems should add one crate and
            // take one crystal.
            controller.Buy(true);

            goodsManager.Received().ChangeGoodsValue(GoodsType.BronzeCrate, 1);
            goodsManager.Received().ChangeGoodsValue(GoodsType.Crystalls, -1);
            goodsManager.DidNotReceive().ChangeGoodsValue(GoodsType.Money, Arg.Any<int>());

            goodsManager.ClearReceivedCalls();

            controller.SelectItem(GoodsType.HealthPacks);

            // HealthPacks costs 100 gold against the mocked balance of 5, so no goods value may
            // change.
            controller.Buy(false);

            goodsManager.DidNotReceive().ChangeGoodsValue(GoodsType.HealthPacks, Arg.Any<int>());
            goodsManager.DidNotReceive().ChangeGoodsValue(GoodsType.Crystalls, Arg.Any<int>());
            goodsManager.DidNotReceive().ChangeGoodsValue(GoodsType.Money, Arg.Any<int>());

        }

        [UnityTest]
        public IEnumerator Equip_And_Use_Items()
        {
            CreateMocks();

            yield return LoadScene();

            var controller = context.GetBean<IItemShopUIController>();
            var equipView = context.GetBean<IEquipView>();

            controller.OnOpen();
            controller.InteractionClicked();

            // AmmoBag is UseInGame, so the interaction opens the equip offer.
            equipView.Received().OpenItemEquipOffer(GoodsType.AmmoBag);

            equipView.ClearReceivedCalls();

            controller.SelectItem(GoodsType.BronzeCrate);

            controller.InteractionClicked();

            // BronzeCrate is UseInMenu, so no equip offer is shown.
            equipView.DidNotReceive().OpenItemEquipOffer(Arg.Any<GoodsType>());
        }

        [UnityTest]
        public IEnumerator Batterys_Restores_Energy()
        {
            CreateMocks();

            var energyManager = Substitute.For<IEnergyManager>();
            // Registered after CreateMocks but before LoadScene, so the scene resolves this
            // substitute.
            Mocks.Add<IEnergyManager>(energyManager);

            yield return LoadScene();

            var controller = context.GetBean<IItemShopUIController>();
            var equipView = context.GetBean<IEquipView>();

            controller.OnOpen();

            controller.SelectItem(GoodsType.SmallBattery);
            controller.InteractionClicked();

            equipView.DidNotReceive().OpenItemEquipOffer(GoodsType.SmallBattery);

            // The small battery adds one energy, while the big battery below calls RestoreEnergy.
            energyManager.Received().ChangeEnergy(1);

            controller.SelectItem(GoodsType.BigBattery);
            controller.InteractionClicked();

            equipView.DidNotReceive().OpenItemEquipOffer(GoodsType.BigBattery);

            energyManager.Received().RestoreEnergy();
        }

        private void CreateMocks()
        {
            var itemManagerMock = TestUtils.Mock<IItemManager>();

            // Any call to GetConsumableConfigs gets the five test configs appended to the list it
            // was passed.
            itemManagerMock.WhenForAnyArgs(
                    manager =>
                        manager.GetConsumableConfigs(ref refList)).Do
            (
                info =>
                {
                    foreach (var testConfig in testConfigs)
                    {
                        info.Arg<List<ItemConfig>>().Add(testConfig);
                    }
                }
            );


            var goodsManager = Substitute.For<IGoodsManagerForMock>();
            // Every goods type reports 5, which is enough for the 1-priced items but not for
            // prices of 100 or more.
            goodsManager.GetGoodsValue<int>(Arg.Any<GoodsType>()).Returns(5);

            Mocks.Add<IGoodsManagerForMock>(goodsManager);
        }
    }
}
