/*
 * Tests of the game view's item slots. Each test starts a mission whose goods are set in the start
 * callback, presses an item slot's button, and checks the effect on the player, the mobs, the
 * shoot settings and the goods count. The helpers Fire, AimAt and HP come from CombatTest. Tests
 * that fire by hand turn auto attack off, and tests that wait among the mobs make the player
 * invincible.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;

namespace Brarorix.Tests.Round
{
    public class ConsumableTests : CombatTest
    {
        [Test]
        public void The_item_slots_use_the_health_pack_and_ammo_bag_from_goods_and_then_cool_down()
        {
            StartMission(() => Give(GoodsType.HealthPacks, GoodsType.AmmoBag));
            // Auto attack is off, so the shots counted in the magazine are only those the test
            // fires.
            Bean<IShootManager>().SetAutoAttackState(false);
            IGoodsManager goods = Bean<IGoodsManager>();
            // Give set each item to two, so each slot shows a count of 2 before any use.
            Assert.That(Commands.Execute("show"), Does.Contain("ItemSlot1/CountText: 2").And.Contain("ItemSlot2/CountText: 2"));

            // One shot first, so the magazine is no longer full when the ammo bag is used.
            Fire();
            Do("click ItemSlot2.OnPointerDown");
            Assert.That(Commands.Execute("show"), Does.Contain("Bullets: 11 / 90").And.Contain("ItemSlot2/CountText: 1"),
                "half the pistol's carried ammo");
            // The cooldown slider shows after a use; the last test checks that it is absent when
            // the press did nothing.
            Assert.That(Commands.Execute("show"), Does.Contain("ItemSlot2/CooldownSlider"));

            IPlayerManager player = Bean<IPlayerManager>();
            // Waits until the mobs bring HP to 50 or less, so the test can expect exactly hp + 50
            // (for example, 48 to 98) without passing the full 100. The wait is bounded by 20 s of
            // game time.
            while (player.GetCurrentPlayerHP() > 50f && Time.time < 20f)
                EngineLoop.Frame();
            float hp = player.GetCurrentPlayerHP();
            // The heal is compared with the HP read just before it, with no frame run in between.
            Commands.Execute("click ItemSlot1.OnPointerDown");
            Assert.That(player.GetCurrentPlayerHP(), Is.EqualTo(hp + 50f));
            Assert.That(goods.HealthPacks, Is.EqualTo(1));
            // Presses both slots again at once: they are still cooling down, so neither HP nor the
            // goods change.
            Commands.Execute("click ItemSlot1.OnPointerDown");
            Commands.Execute("click ItemSlot2.OnPointerDown");
            Assert.That(player.GetCurrentPlayerHP(), Is.EqualTo(hp + 50f), "both slots cool down");
            // Each of the two given items was used once, so one of each is left.
            Assert.That(new[] { goods.HealthPacks, goods.AmmoBags }, Is.EqualTo(new[] { 1, 1 }));
        }

        [Test]
        public void A_thrown_grenade_goes_off_a_second_later_and_hurts_the_mobs_around()
        {
            StartMission(() => Give(GoodsType.Grenades));
            Bean<IPlayerManager>().SetInvincible(true);
            Bean<IShootManager>().SetAutoAttackState(false);
            // The 8 s wait lets the wave's mobs come nearer before the throw.
            Do("wait 8");
            SwarmHittable[] enemies = Enemies();

            Commands.Execute("click ItemSlot1.OnPointerDown");
            // The grenade's throw and fuse run on the wall clock.
            Stopwatch clock = Stopwatch.StartNew();
            // Steps frames until any mob has lost HP, or until 4 s of wall time pass. The 20 ms
            // sleep lets the wall clock move between frames.
            while (enemies.All(enemy => HP(enemy) == 100f) && clock.Elapsed.TotalSeconds < 4)
            {
                EngineLoop.Frame();
                Thread.Sleep(20);
            }

            // The loop also ends at 4 s, so this check alone would pass with no blast; the HP
            // check below catches that case.
            Assert.That(clock.Elapsed.TotalSeconds, Is.GreaterThan(2));
            // Each mob lost at least half of its 100 HP, so the blast reached all of them.
            Assert.That(enemies.Select(enemy => HP(enemy)), Is.All.LessThanOrEqualTo(50f));
            Assert.That(Bean<IGoodsManager>().Grenades, Is.EqualTo(1));
        }

        [Test]
        public void Adrenalin_slows_time_to_a_half_and_quad_damage_makes_the_shots_four_times_as_hurtful()
        {
            StartMission(() => Give(GoodsType.Adrenalin, GoodsType.QuadDamage));
            Bean<IPlayerManager>().SetInvincible(true);
            Bean<IShootManager>().SetAutoAttackState(false);
            Do("wait 8");
            SwarmHittable enemy = Enemies().OrderBy(mob => Vector3.Distance(mob.transform.position, Camera().position)).First();

            Commands.Execute("click ItemSlot1.OnPointerDown");
            // The time scale is read straight after the press, before any frame runs.
            Assert.That(Time.timeScale, Is.EqualTo(0.5f));
            // Quad damage is pressed second, so the shot below is fired with both items active.
            Commands.Execute("click ItemSlot2.OnPointerDown");
            AimAt(enemy.transform.position);
            Fire();

            // 12 times 4 is 48. With 10 % either side, the loss must lie between 43.2 and 52.8.
            Assert.That(100f - HP(enemy), Is.InRange(12f * 4f * 0.9f, 12f * 4f * 1.1f));
            Assert.That(new[] { Bean<IGoodsManager>().Adrenalin, Bean<IGoodsManager>().QuadDamage }, Is.EqualTo(new[] { 1, 1 }));
        }

        [Test]
        public void An_item_equipped_with_none_left_in_goods_is_not_used()
        {
            // The start callback equips quad damage in a slot without giving any of it to the
            // goods.
            StartMission(() => Bean<IGoodsManager>().ChangeEquipedConsumable(GoodsType.QuadDamage, 0));

            Do("click ItemSlot1.OnPointerDown");

            // The multiplier stays at its base 1, the count stays 0 and no slider appears: the
            // press had no effect.
            Assert.That(Bean<IShootManager>().GetDamageMultiplier(), Is.EqualTo(1f));
            Assert.That(Bean<IGoodsManager>().QuadDamage, Is.EqualTo(0));
            Assert.That(Commands.Execute("show"), Does.Contain("ItemSlot1/CountText: 0").And.Not.Contain("ItemSlot1/CooldownSlider"));
        }

        /// <summary>Two of each, which the goods put in the free item slots.</summary>
        private void Give(params GoodsType[] items)
        {
            // Each item is given 2, so a single use leaves the 1 that the tests check.
            foreach (GoodsType item in items)
                Bean<IGoodsManager>().ChangeGoodsValue(item, 2);
        }
    }
}
