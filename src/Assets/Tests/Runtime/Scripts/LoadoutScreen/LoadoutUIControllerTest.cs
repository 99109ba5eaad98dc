/*
 * Integration tests for the loadout controller. Each test registers a substituted goods manager in
 * Mocks, loads the test scene and takes the controller and views from the context. It then drives
 * the controller and checks the calls the substitutes received. The mocked loadout has two slots
 * per kind: the first filled and the second empty.
 */
using System.Collections;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Concept.Menu.Items;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Menu.Loadout.Test
{
    public class LoadoutUIControllerTest : BaseLoadSceneForTest
    {
        protected override string SceneName { get => "LoadoutUIControllerTestScene"; }

        [UnityTest]
        public IEnumerator Open_Shop_Panels()
        {
            CreateMocks();
            yield return LoadScene();
            var controller = context.GetBean<ILoadoutUIController>();
            var goodsManager = context.GetBean<IGoodsManagerForMock>();
            var view = context.GetBean<ILoadoutView>();
            var gunShopView = context.GetBean<IGunShopView>();
            var itemShopView = context.GetBean<IItemShopView>();
            controller.OnOpen();
            controller.OnFocus();
            // After OnOpen and OnFocus, the controller is expected to read both equipped lists and
            // repaint loadout items.
            goodsManager.Received().GetEquipedConsumables();
            goodsManager.Received().GetEquippedWeapons();
            view.ReceivedWithAnyArgs().RepaintLoadoutItem(Arg.Any<int>(), Arg.Any<bool>(), Arg.Any<Sprite>(), Arg.Any<string>(), Arg.Any<int>());
            // Slot 0 holds a weapon, so clicking it shows a preview; slot 1 is null, so clicking
            // it opens the gun shop.
            controller.ItemClicked(GoodsType.EquipedWeapons, 0);
            view.ReceivedWithAnyArgs().RepaintLoadoutItemPreview(Arg.Any<GameObject>(), Arg.Any<string>(), Arg.Any<int>());

            controller.ItemClicked(GoodsType.EquipedWeapons, 1);
            gunShopView.Received().Open();

            // Consumables split the same way: the ItemConfig in slot 0 previews, and the null in
            // slot 1 opens the item shop.
            controller.ItemClicked(GoodsType.EquipedConsumables, 0);
            view.ReceivedWithAnyArgs().RepaintLoadoutItemPreview(Arg.Any<GameObject>(), Arg.Any<string>(), Arg.Any<int>());

            controller.ItemClicked(GoodsType.EquipedConsumables, 1);
            itemShopView.Received().Open();
        }

        [UnityTest]
        public IEnumerator Switch_Weapons_And_Items()
        {
            CreateMocks();
            yield return LoadScene();
            var controller = context.GetBean<ILoadoutUIController>();
            var goodsManager = context.GetBean<IGoodsManagerForMock>();
            controller.OnOpen();
            controller.ItemSwitchClicked();
            // Switching swaps the two slots: consumables [AmmoBag, None] become None in slot 0 and
            // AmmoBag in slot 1.
            goodsManager.Received().ChangeEquipedConsumable(GoodsType.None, 0);
            goodsManager.Received().ChangeEquipedConsumable(GoodsType.AmmoBag, 1);
            controller.WeaponSwitchClicked();
            // Weapon IDs [0, -1] swap likewise, putting -1 in slot 0 and 0 in slot 1.
            goodsManager.Received().ChangeEquipedWeapons(-1, 0);
            goodsManager.Received().ChangeEquipedWeapons(0, 1);
        }
        
        /// <summary>
        /// Each test calls this before LoadScene, so the substitute is already in Mocks when the
        /// scene loads.
        /// </summary>
        public void CreateMocks()
        {
            var goodsManager = Substitute.For<IGoodsManagerForMock>();
            // Slot 0 gets a weapon with a single Power stat; slot 1 is null, matching ID -1 below.
            goodsManager.GetEquippedWeapons().Returns(new[]
            {
                new WeaponConfig
                {
                    Stats = new []
                    {
                        new WeaponStat
                        {
                            StatType = WeaponStatType.Power
                        }
                    }
                }, null
            });
            goodsManager.GetEquipedConsumables().Returns(new[]
            {
                new ItemConfig(), null
            });
            // Equipped IDs and types mirror the configs above, with -1 and None marking the empty
            // second slot.
            goodsManager.GetGoodsValue<int[]>(GoodsType.EquipedWeapons).Returns(new []
            {
                0, -1
            });
            goodsManager.GetGoodsValue<GoodsType[]>(GoodsType.EquipedConsumables).Returns(new[]
            {
                GoodsType.AmmoBag, GoodsType.None
            });
            Mocks.Add(goodsManager);
        }
    }
}
