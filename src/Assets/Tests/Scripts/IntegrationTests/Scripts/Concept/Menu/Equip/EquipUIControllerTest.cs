/*
 * Integration tests that load a scene with a substituted goods manager and drive the equip UI
 * controller. They check that weapon offers read the equipped weapons and consumable offers read
 * the equipped consumables, never the other list. They also check that the view gets the matching
 * description flag, and that first and second slot clicks become index 0 and index 1 in the equip
 * calls. Each test calls CreateMocks before LoadScene, so the substitute is in Mocks when the
 * scene loads.
 */
using System.Collections;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Menu.Equip.Test
{
    public class EquipUIControllerTest : BaseLoadSceneForTest
    {
        private IGoodsManagerForMock goodsManager;

        protected override string SceneName
        {
            get { return "EquipUIControllerTestScene"; }
        }

        [UnityTest]
        public IEnumerator Weapon_Equip()
        {
            CreateMocks();
            yield return LoadScene();
            var controller = context.GetBean<IEquipUIController>();
            var view = context.GetBean<IEquipView>();
            // Offering weapon 11 and then clicking the second slot is expected to produce
            // ChangeEquipedWeapons(11, 1).
            controller.DisplayEquipWeaponOffer(11);
            goodsManager.Received().GetEquippedWeapons();
            goodsManager.DidNotReceive().GetEquipedConsumables();
            view.Received().ChangeDescriptionText(true);
            controller.EquipInSecondSlotClicked();
            goodsManager.Received().ChangeEquipedWeapons(11, 1);

            // A second offer in the same run replaces the first, so the first-slot click equips 22
            // at index 0.
            controller.DisplayEquipWeaponOffer(22);
            controller.EquipInFirstSlotClicked();
            goodsManager.Received().ChangeEquipedWeapons(22, 0);
        }

        [UnityTest]
        public IEnumerator Item_Equip()
        {
            CreateMocks();
            yield return LoadScene();
            var controller = context.GetBean<IEquipUIController>();
            var view = context.GetBean<IEquipView>();
            // Consumables go through ChangeEquipedConsumable with the same slot numbering of 0 and
            // 1.
            controller.DisplayEquipItemOffer(GoodsType.AmmoBag);
            goodsManager.DidNotReceive().GetEquippedWeapons();
            goodsManager.Received().GetEquipedConsumables();
            view.Received().ChangeDescriptionText(false);
            controller.EquipInSecondSlotClicked();
            goodsManager.Received().ChangeEquipedConsumable(GoodsType.AmmoBag, 1);

            controller.DisplayEquipItemOffer(GoodsType.Grenades);
            controller.EquipInFirstSlotClicked();
            goodsManager.Received().ChangeEquipedConsumable(GoodsType.Grenades, 0);
        }

        private void CreateMocks()
        {
            goodsManager = Substitute.For<IGoodsManagerForMock>();
            // Each list has two entries, so both slots have content when the controller reads
            // them.
            goodsManager.GetEquippedWeapons().Returns(new[] {new WeaponConfig(), new WeaponConfig()});
            goodsManager.GetEquipedConsumables().Returns(new[] {new ItemConfig(), new ItemConfig()});

            Mocks.Add(goodsManager);
        }
    }
}
