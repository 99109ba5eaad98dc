/*
 * Tests of the wave's mobs in the default round. They spawn beyond the wall at full HP, find their
 * way round it to the player, and stop at the distance they hit from. The tests step the engine
 * frame by frame and measure distances on the ground plane with Flat, so height does not count.
 * Auto attack is off, so no shot changes the mobs' paths or HP.
 */
using System.Linq;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;

namespace Brarorix.Tests.Round
{
    public class EnemyTests : RoundTest
    {
        private const float AttackDistance = 2.9f; // the mob's AttackRange + Radius in MobDatabase

        [Test]
        public void The_wave_spawns_mobs_of_the_database_that_walk_around_the_wall_to_the_player_and_hit_him()
        {
            StartMission();
            Bean<IShootManager>().SetAutoAttackState(false);
            SwarmHittable[] enemies = Enemies();
            ISwarmManager swarm = Bean<ISwarmManager>();
            IPlayerManager player = Bean<IPlayerManager>();
            Assert.That(enemies.Select(enemy => swarm.GetEnemyContainerInfoByID(enemy.EnemyID).CurrentHP), Is.All.EqualTo(100f));
            Assert.That(enemies.Select(enemy => enemy.transform.position.z), Is.All.GreaterThan(2f), "beyond the wall, where they spawn");

            // The wall is checked on each of the 500 frames, so a mob crossing it even briefly
            // fails the test.
            for (int frame = 0; frame < 500; frame++)
            {
                EngineLoop.Frame();
                Assert.That(enemies.Where(enemy => InWall(enemy.transform.position)), Is.Empty, "the wall's sectors are not walkable");
            }

            Assert.That(enemies.Select(enemy => Flat(enemy.transform.position - RoundScene.PlayerStart).magnitude), Is.All.LessThan(AttackDistance + 0.1f));
            Assert.That(player.GetCurrentPlayerHP(), Is.LessThan(100f));
        }

        [Test]
        public void A_mob_hurts_the_player_only_from_its_attack_distance_and_stops_there()
        {
            StartMission();
            Bean<IShootManager>().SetAutoAttackState(false);
            IPlayerManager player = Bean<IPlayerManager>();

            // Loops until the first hit. nearest is measured before the frame in which the hit
            // lands, so it is the distance the hit came from.
            while (player.GetCurrentPlayerHP() == 100f)
            {
                // Fails after 20 s of game time instead of looping forever.
                Assert.That(Time.time, Is.LessThan(20f));
                float nearest = Enemies().Min(enemy => Flat(enemy.transform.position - RoundScene.PlayerStart).magnitude);
                EngineLoop.Frame();
                if (player.GetCurrentPlayerHP() == 100f)
                    continue;
                Assert.That(nearest, Is.LessThanOrEqualTo(AttackDistance + 0.1f), "the first hit comes from the attack distance");
            }
            Do("wait 1");

            // A second after the first hit, each mob stands between 2.6 and 3.0 from the player:
            // stopped at the attack distance, not closer.
            Assert.That(Enemies().Select(enemy => Flat(enemy.transform.position - RoundScene.PlayerStart).magnitude),
                Is.All.InRange(AttackDistance - 0.3f, AttackDistance + 0.1f));
        }

        /// <summary>
        /// The wall's rectangle on the ground is x in (-4, 4) and z in (0, 2); the spawn check
        /// above expects the mobs at z beyond 2.
        /// </summary>
        private static bool InWall(Vector3 position)
        {
            return position.x > -4f && position.x < 4f && position.z > 0f && position.z < 2f;
        }

        /// <summary>
        /// Drops the height, so (3, 1, 4) counts as (3, 0, 4), with length 5.
        /// </summary>
        private static Vector3 Flat(Vector3 vector)
        {
            return new Vector3(vector.x, 0f, vector.z);
        }
    }
}
