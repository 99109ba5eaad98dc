/*
 * Tests of the money that killed mobs drop. Money within the player's reach is picked up and
 * counted in the round's reward; money out of reach lies until it is gone. Mobs are killed
 * directly with the swarm manager's TransmitHit of 100, their full HP, with the player invincible
 * and auto attack off.
 */
using System.Linq;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Round.PickUp;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;

namespace Brarorix.Tests.Round
{
    public class PickUpTests : CombatTest
    {
        [Test]
        public void Money_dropped_by_a_killed_mob_is_picked_up_by_the_player_and_counted_in_the_reward()
        {
            StartMission();
            Bean<IShootManager>().SetAutoAttackState(false);
            Bean<IPlayerManager>().SetInvincible(true);
            // The 8 s wait lets the mobs come nearer, so their drops land within the player's
            // reach.
            Do("wait 8");
            ISwarmManager swarm = Bean<ISwarmManager>();
            SwarmHittable[] enemies = Enemies();

            swarm.TransmitHit(enemies[0], 100f, enemies[0].transform.position);
            MoneyPickUpObject money = null;
            // Waits up to 50 frames for the drop to appear.
            for (int frame = 0; frame < 50 && money == null; frame++)
            {
                EngineLoop.Frame();
                money = Object.FindObjectOfType<MoneyPickUpObject>();
            }
            Assert.That(money, Is.Not.Null, "dropped");
            // Within a second the player has picked it up.
            Do("wait 1");
            Assert.That(Object.FindObjectOfType<MoneyPickUpObject>(), Is.Null, "picked up");

            swarm.TransmitHit(enemies[1], 100f, enemies[1].transform.position);
            Do("wait 1");

            int collected = Bean<IInfoStashManager>().GetRewardForRound().CollectedMoneyCount;
            // Only picked-up money counts, so both drops must have been collected.
            Assert.That(collected, Is.InRange(10, 20), "two drops of 5 to 10");
        }

        [Test]
        public void Money_out_of_the_players_reach_is_not_counted_and_is_gone_twenty_seconds_later()
        {
            StartMission();
            Bean<IShootManager>().SetAutoAttackState(false);
            Bean<IPlayerManager>().SetInvincible(true);
            ISwarmManager swarm = Bean<ISwarmManager>();
            SwarmHittable[] enemies = Enemies();

            // Killed straight after the start, while the mob is still far, so its drop lies beyond
            // the pick-up radius.
            swarm.TransmitHit(enemies[0], 100f, enemies[0].transform.position);
            Do("wait 1");
            MoneyPickUpObject money = Object.FindObjectOfType<MoneyPickUpObject>();
            Assert.That(Vector3.Distance(money.transform.position, RoundScene.PlayerStart), Is.GreaterThan(RoundScene.PickUpRadius + 1f));
            // 15 s after the kill the money still lies; by 21 s it is gone.
            Do("wait 14");
            Assert.That(Object.FindObjectOfType<MoneyPickUpObject>(), Is.Not.Null, "lying");
            Do("wait 6");
            Assert.That(Object.FindObjectOfType<MoneyPickUpObject>(), Is.Null, "gone");

            // The second mob is killed after the first drop has gone, so only its drop can be
            // counted.
            swarm.TransmitHit(enemies[1], 100f, enemies[1].transform.position);
            Do("wait 1");
            Assert.That(Bean<IInfoStashManager>().GetRewardForRound().CollectedMoneyCount, Is.InRange(5, 10), "the second mob's, dropped at the player");
        }
    }
}
