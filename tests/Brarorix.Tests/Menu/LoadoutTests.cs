/*
 * Checks the loadout view. It shows the equipped weapons and items, their swap buttons move the
 * slots and are saved to the goods manager, and clicking an empty slot replaces the loadout with
 * the gun shop.
 */
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Concept.Menu.Loadout;
using NUnit.Framework;

namespace Brarorix.Tests.Menu
{
    public class LoadoutTests : MenuTest
    {
        [Test]
        public void The_loadout_shows_the_equipped_weapons_and_items_swaps_their_slots_and_an_empty_slot_opens_the_shop()
        {
            StartInMenu();
            // Two grenades bought before the menu opens equip themselves into the first item slot.
            Bean<IGoodsManager>().ChangeGoodsValue(GoodsType.Grenades, 2);
            Do("click DailyRewardView.Close");
            Do("click HomeView.PlayClick");

            LoadoutView loadout = Open<LoadoutView>();
            // At start, weapon slot one is empty and the pistol sits in slot two.
            Assert.That(loadout.WeaponSlot1.FilledPanel.gameObject.activeSelf, Is.False);
            Assert.That(loadout.WeaponSlot2.ItemName.text, Is.EqualTo("手枪"));
            Assert.That(loadout.ItemSlot1.ItemName.text, Is.EqualTo("手榴弹"), "a bought item equips itself");
            Assert.That(loadout.ItemSlot1.ItemCount.text, Is.EqualTo("2"));
            Assert.That(loadout.CurrentItemName.text, Is.EqualTo("手枪"));
            // The power of 15 is the pistol's, the same value MissionsTests compares with a
            // round's power.
            Assert.That(loadout.PowerValue.text, Is.EqualTo("15"));

            Do("click LoadoutView.SwitchWeaponsClick");
            Do("click LoadoutView.SwitchItemsClick");
            // After the swap, gun 3 (the pistol) is first and -1 marks the now empty second slot.
            Assert.That(Bean<IGoodsManager>().GetGoodsValue<int[]>(GoodsType.EquipedWeapons), Is.EqualTo(new[] { 3, -1 }));
            Assert.That(loadout.WeaponSlot1.ItemName.text, Is.EqualTo("手枪"));
            Assert.That(loadout.WeaponSlot2.FilledPanel.gameObject.activeSelf, Is.False);
            Assert.That(loadout.ItemSlot1.FilledPanel.gameObject.activeSelf, Is.False);
            Assert.That(loadout.ItemSlot2.ItemName.text, Is.EqualTo("手榴弹"));

            // The argument picks the slot, and an empty slot opens the gun shop in place of the
            // loadout.
            Do("click LoadoutView.SlotClick 1");
            Assert.That(Open<GunShopView>(), Is.Not.Null);
            Assert.That(Open<LoadoutView>(), Is.Null);
        }
    }
}
