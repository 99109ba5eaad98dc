/*
 * Plays the default mission to check shooting: a body shot's damage, twice that on the head, the
 * muzzle and spark effects, and the two kills that end the wave. The reward and the daily tasks
 * must each count two kills and two headshots. Two more tests check multikill rows, one through
 * kills in play and one on a bare MultikillCounter driven by the engine clock.
 */
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Concept.Global.DailyTasks;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Menu.Result;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Concept.Round.Scenario.Tasks;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;

namespace Brarorix.Tests.Round
{
    public class ShootTests : CombatTest
    {
        // The pistol's 8 damage times its power 15 over the round's 10, give or take a tenth.
        private const float BodyDamage = 12f;

        [Test]
        public void Shots_take_the_weapons_damage_twice_on_the_head_and_the_kills_end_the_wave_with_the_daily_tasks_and_the_reward_counting_them()
        {
            StartMission();
            Bean<IPlayerManager>().SetInvincible(true);
            Bean<IShootManager>().SetAutoAttackState(false);
            Do("wait 8");
            SwarmHittable[] enemies = Enemies().OrderBy(enemy => Vector3.Distance(enemy.transform.position, Camera().position)).ToArray();

            AimAt(enemies[0].transform.position);
            Fire();
            // With the ±10% band, a body shot must take 10.8 to 13.2 off 100.
            Assert.That(100f - HP(enemies[0]), Is.InRange(BodyDamage * 0.9f, BodyDamage * 1.1f));
            Assert.That(Bean<IPlayerManager>().GetMuzzleTransform().GetComponentInChildren<ParticleSystem>().isPlaying, Is.True, "the muzzle fire");
            EngineLoop.Run(1f);
            float hp = HP(enemies[0]);
            ShootHead(enemies[0]);
            // A head hit must take twice the body damage, 21.6 to 26.4 with the same band.
            Assert.That(hp - HP(enemies[0]), Is.InRange(BodyDamage * 1.8f, BodyDamage * 2.2f));

            bool headshotShown = false, sparksShown = false;
            foreach (SwarmHittable enemy in enemies)
                for (int shot = 0; shot < 10 && enemy.HittableCollider.enabled; shot++)
                {
                    AimAt(Head(enemy).position + Vector3.up * 0.1f);
                    Fire();
                    headshotShown |= Object.FindObjectsOfType<Animator>().Any(animator => animator.name.StartsWith("HeadshotMessage"));
                    sparksShown |= Sparks().Any();
                    EngineLoop.Run(1f);
                }
            Do("wait 1");

            Assert.That(headshotShown, Is.True);
            Assert.That(sparksShown, Is.True, "on a badly hurt mob");
            Assert.That(Sparks(), Is.Empty, "back in the pool once it died");
            IInfoStashManager stash = Bean<IInfoStashManager>();
            Assert.That(stash.GetRoundStatus(), Is.EqualTo(RoundStatus.Win), "the wave's kill task ended the scenario");
            MissionReward reward = stash.GetRewardForRound();
            Assert.That(new[] { reward.KillCount, reward.HeadShotsCount }, Is.EqualTo(new[] { 2, 2 }));
            DailyTask[] tasks = Bean<IDailyTasksManager>().GetCurrentTasks();
            Assert.That(tasks.Single(task => task.TaskType == DailyTaskType.KillMobs).CurrentCount, Is.EqualTo(2));
            Assert.That(tasks.Single(task => task.TaskType == DailyTaskType.MakeHeadshots).CurrentCount, Is.EqualTo(2));
        }

        [Test]
        public void Three_kills_each_within_three_seconds_of_the_last_show_the_multikill_message_and_count_in_the_reward()
        {
            StartMission();
            // Raising the kill task's needed count to 3 keeps the wave going past two kills, so
            // the robot spawned here can complete a row of three.
            SceneBuilder.Set(Object.FindObjectOfType<KillWaitTask>(), "needKillCount", 3);
            ISwarmManager swarm = Bean<ISwarmManager>();
            swarm.SpawnEnemy("BaseEnemy", RoundScene.EnemySpawn, Quaternion.identity, 1);

            bool shown = false;
            foreach (SwarmHittable enemy in Enemies())
            {
                swarm.TransmitHit(enemy, 100f, enemy.transform.position);
                // The flag is checked on each of the 50 frames after a kill, so a message shown
                // only briefly is still caught.
                for (int frame = 0; frame < 50; frame++)
                {
                    EngineLoop.Frame();
                    shown |= Object.FindObjectOfType<MultikillItem>() != null;
                }
            }
            Do("wait 1");

            Assert.That(Bean<IInfoStashManager>().GetRewardForRound().MultikillCount, Is.EqualTo(3));
            Assert.That(shown, Is.True);
        }

        [Test]
        public void A_kill_over_three_seconds_after_the_last_starts_a_new_row_and_the_count_adds_up_the_rows_of_three_or_more()
        {
            MultikillCounter counter = new MultikillCounter();
            EngineLoop.Run(5f);
            MultiKillLevel[] levels = new MultiKillLevel[8];
            for (int kill = 0; kill < levels.Length; kill++)
            {
                // Kills come at 6, 7 and 8 s, then at 12, 13, 14, 15 and 16 s; the 4 s gap before
                // the fourth kill starts a new row. The first row gives Combo3 on its third kill.
                // The second row gives Combo3 on its third kill and Combo5 on its fifth. The final
                // count adds the two rows, 3 + 5 = 8.
                EngineLoop.Run(kill == 3 ? 4f : 1f);
                levels[kill] = counter.KillTriggered();
            }

            Assert.That(levels, Is.EqualTo(new[]
            {
                MultiKillLevel.None, MultiKillLevel.None, MultiKillLevel.Combo3,
                MultiKillLevel.None, MultiKillLevel.None, MultiKillLevel.Combo3, MultiKillLevel.None, MultiKillLevel.Combo5
            }));
            Assert.That(counter.FinalizeAndGetCount(), Is.EqualTo(8));
        }

        /// <summary>The effects that play on a mob's body: its sparks when it is badly hurt.</summary>
        private static IEnumerable<SimplePSController> Sparks()
        {
            // Only effects with a SwarmHittable above them count, which leaves out the other
            // particle controllers in the scene.
            return Object.FindObjectsOfType<SimplePSController>().Where(effect => effect.GetComponentInParent<SwarmHittable>() != null);
        }
    }
}
