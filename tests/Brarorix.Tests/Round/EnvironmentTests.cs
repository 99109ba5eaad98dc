/*
 * Tests of the scene's breakable objects: a crate that breaks at its second shot, and a barrel
 * whose explosion hurts the mobs within its radius. The first test plays through CombatTest's
 * touch controls. The second moves the mobs into place, lowers the damage multiplier, and calls
 * the environment manager's TransmitHit directly.
 */
using System.Linq;
using Brarorix.Concept.Round.Environment;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;

namespace Brarorix.Tests.Round
{
    public class EnvironmentTests : CombatTest
    {
        private const float ExplosionRadius = 5f; // the barrel's, in RoundScene

        [Test]
        public void A_shot_crate_breaks_at_its_second_hit_and_the_shot_barrel_blows_up_the_robots_around_it()
        {
            StartMission();
            GameObject crate = GameObject.Find("Crate");
            GameObject barrel = GameObject.Find("Barrel");

            AimAt(RoundScene.Crate);
            Fire();
            EngineLoop.Run(0.5f);
            Assert.That(crate.activeSelf, Is.True, "hit, not broken");
            Fire();
            EngineLoop.Run(0.5f);
            Assert.That(crate.activeSelf, Is.False, "broken");

            // Waits until every mob is within 4.8 of the barrel, 0.2 inside the radius, so a
            // single blast reaches all of them.
            while (Enemies().Any(enemy => Vector3.Distance(enemy.transform.position, RoundScene.Barrel) > ExplosionRadius - 0.2f))
            {
                Assert.That(Time.time, Is.LessThan(20f));
                EngineLoop.Frame();
            }
            // The mobs are read before the shot, so their HP can still be read once they are
            // killed.
            SwarmHittable[] enemies = Enemies();
            AimAt(RoundScene.Barrel);
            Fire();
            // One frame after the shot, the barrel must be gone and every mob's HP at 0 or below.
            EngineLoop.Frame();

            Assert.That(barrel.activeSelf, Is.False);
            Assert.That(enemies.Select(HP), Is.All.LessThanOrEqualTo(0f));
            Do("wait 1");
            IInfoStashManager stash = Bean<IInfoStashManager>();
            Assert.That(stash.GetRoundStatus(), Is.EqualTo(RoundStatus.Win), "the wave's kills");
            Assert.That(stash.GetRewardForRound().KillCount, Is.EqualTo(2));
        }

        [Test]
        public void An_explosion_hurts_only_within_its_radius_by_its_damage_times_the_players_damage_multiplier()
        {
            StartMission();
            SwarmHittable[] enemies = Enemies();
            // Moves each mob's parent, taking body and head together: the first mob 4 from the
            // barrel, inside the radius of 5, and the second 6 from it, outside.
            enemies[0].transform.parent.position = RoundScene.Barrel + Vector3.forward * (ExplosionRadius - 1f);
            enemies[1].transform.parent.position = RoundScene.Barrel + Vector3.forward * (ExplosionRadius + 1f);
            // A quarter multiplier leaves the near mob alive, so its exact loss can be compared.
            Bean<IShootManager>().SetDamageMultiplier(0.25f);

            Bean<IEnvironmentManager>().TransmitHit(GameObject.Find("Barrel").GetComponent<DetonateEnvironmentObject>(), 10f, RoundScene.Barrel);

            Assert.That(GameObject.Find("Barrel"), Is.Null, "blown up");
            Assert.That(enemies.Select(HP), Is.EqualTo(new[] { 50f, 100f }), "100 x 0.25 on the near one's body and head each");
        }
    }
}
