/*
 * Checks that choosing to use a bought gun or a bought item opens the equip view, and that picking
 * a slot there writes the equipped array in the goods manager. It also checks that the gun shop
 * and the loadout show the choice afterwards. The goods are seeded before the first click, so the
 * shop and loadout see them owned.
 */
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Menu.Equip;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Concept.Menu.Loadout;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine.UI;

namespace Brarorix.Tests.Menu
{
    public class EquipTests : MenuTest
    {
        [Test]
        public void A_bought_gun_goes_into_the_first_slot_and_an_item_into_the_second()
        {
            StartInMenu();
            IGoodsManager goods = Bean<IGoodsManager>();
            goods.AddBoughtWeapon(0);
            // Each consumable is given a count of one, so the item shop treats it as owned and
            // offers to equip it rather than only to sell it.
            goods.ChangeGoodsValue(GoodsType.HealthPacks, 1);
            goods.ChangeGoodsValue(GoodsType.AmmoBag, 1);
            goods.ChangeGoodsValue(GoodsType.Grenades, 1);
            Do("click DailyRewardView.Close");
            Do("click HomeView.PlayClick");

            Do("click LoadoutView.ArsenalButtonClicked");
            // The argument 100 opens the gun shop on a gun type whose first gun is the rifle
            // bought as weapon 0, so the use button acts on that gun.
            Do("click FeaturedWeaponView.GunTypeButtonClick 100");
            Do("click GunShopView.UseButtonClick");
            Assert.That(Open<EquipView>().EquipWeaponText.gameObject.activeSelf, Is.True);
            Assert.That(Open<EquipView>().Item1EmptyImage.gameObject.activeSelf, Is.True, "the first slot is empty");
            Do("click EquipView.Item1Click");
            Assert.That(Open<EquipView>(), Is.Null);
            // Slot one now holds gun 0, and slot two keeps gun 3, the pistol that LoadoutTests
            // finds equipped from the start.
            Assert.That(goods.GetGoodsValue<int[]>(GoodsType.EquipedWeapons), Is.EqualTo(new[] { 0, 3 }));
            Assert.That(((Text)SceneBuilder.Get(Open<GunShopView>(), "equippedText")).gameObject.activeSelf, Is.True, "the gun shop shows it equipped");

            Do("click ToolbarView.BackButtonClick");
            Do("click LoadoutView.ItemsButtonClicked");
            Do("click ItemShopView.SelectItem Grenades");
            Do("click ItemShopView.InteractionClick");
            Assert.That(Open<EquipView>().EquipItemText.gameObject.activeSelf, Is.True);
            Do("click EquipView.Item2Click");
            // Health packs already fill slot one, so choosing slot two for the grenades leaves the
            // first item in place.
            Assert.That(goods.GetGoodsValue<GoodsType[]>(GoodsType.EquipedConsumables), Is.EqualTo(new[] { GoodsType.HealthPacks, GoodsType.Grenades }));

            Do("click ToolbarView.BackButtonClick");
            LoadoutView loadout = Open<LoadoutView>();
            Assert.That(loadout.WeaponSlot1.ItemName.text, Is.EqualTo("M4步枪"));
            Assert.That(loadout.ItemSlot2.ItemName.text, Is.EqualTo("手榴弹"));
        }
    }
}
