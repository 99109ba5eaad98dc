/*
 * Checks the goods manager through the host's click lines and by direct calls. Rewards raise
 * events only for the kinds being listened to, and bought and equipped items outlast a restart.
 * Values are clamped to their minimum, a kind that is no counter refuses a reward, and a bought
 * upgrade raises a weapon's stat.
 */
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Weapons;
using NUnit.Framework;

namespace Brarorix.Tests.Global
{
    public class GoodsTests : GameTest
    {
        [Test]
        public void Goods_change_raise_their_events_and_are_kept_across_a_restart()
        {
            Boot();
            List<GoodsEventBase> raised = new List<GoodsEventBase>();
            // Only Money and HealthPacks are listened to, in the global context so the listeners
            // survive scene changes; Crystalls and the weapon clicks raise nothing they hear.
            Bean<IGoodsManager>().AddListener<int>(GoodsType.Money, raised.Add, EventContextType.Global);
            Bean<IGoodsManager>().AddListener<int>(GoodsType.HealthPacks, raised.Add, EventContextType.Global);

            Do("click GoodsManager.GiveUniversalReward Money 500");
            Do("click GoodsManager.GiveUniversalReward Crystalls 7");
            Do("click GoodsManager.GiveUniversalReward HealthPacks 2");
            // After the restart these two clicks are expected to leave weapon 0 bought after the
            // default first-bought weapon, and equipped ahead of it.
            Do("click GoodsManager.AddBoughtWeapon 0");
            Do("click GoodsManager.ChangeEquipedWeapons 0 0");
            Assert.That(raised.Select(goodsEvent => goodsEvent.GetType()), Is.EqualTo(new[] { typeof(GoodsEventMoney), typeof(GoodsEventHealthPacks) }));

            Restart();

            IGoodsManager goods = Bean<IGoodsManager>();
            Assert.That(goods.Money, Is.EqualTo(1500));
            Assert.That(goods.Crystalls, Is.EqualTo(7));
            Assert.That(goods.HealthPacks, Is.EqualTo(2));
            // Empty slots are null, so they are mapped to GoodsType.None to be comparable.
            Assert.That(goods.GetEquipedConsumables().Select(item => item == null ? GoodsType.None : item.ItemType),
                Is.EqualTo(new[] { GoodsType.HealthPacks, GoodsType.None }), "a consumable bought is equipped in the first free slot");
            Assert.That(goods.GetBoughtWeapons().Select(weapon => weapon.ID), Is.EqualTo(new[] { GoodsManager.DefaultFirstBuyedWeaponID, 0 }));
            Assert.That(goods.GetEquippedWeapons().Select(weapon => weapon.ID), Is.EqualTo(new[] { 0, GoodsManager.DefaultFirstBuyedWeaponID }));
        }

        [Test]
        public void A_value_stays_within_its_bounds_and_a_reward_of_a_kind_that_is_no_counter_is_refused()
        {
            Boot();
            IGoodsManager goods = Bean<IGoodsManager>();

            // Taking away 5000 is expected to stop at the money minimum instead of going below it.
            goods.ChangeGoodsValue(GoodsType.Money, -5000);
            Assert.That(goods.Money, Is.EqualTo(goods.GetMinimumValue<int>(GoodsType.Money)));
            // EquipedWeapons is no counted value, so GiveUniversalReward is expected to throw.
            Assert.Throws<System.Exception>(() => goods.GiveUniversalReward(GoodsType.EquipedWeapons, 1));
        }

        [Test]
        public void A_bought_upgrade_raises_the_weapon_s_stats()
        {
            Boot();
            IGoodsManager goods = Bean<IGoodsManager>();
            float damage = goods.GetBoughtWeaponConfig(3)[WeaponStatType.Damage];

            // Setting the third of the six upgrade levels to 2 is expected to add 4 to the damage
            // read before the upgrade.
            goods.ChangeWeaponUpgrades(3, new[] { 0, 0, 2, 0, 0, 0 });

            Assert.That(goods.GetBoughtWeaponConfig(3)[WeaponStatType.Damage], Is.EqualTo(damage + 4));
        }
    }
}
