/*
 * Play-mode tests of the boss round. Each test starts the boss mission, then advances the engine
 * through EngineLoop and text commands passed to Do. Checks read the boss's animator, the HP
 * readout returned by "show", and the round status held by the info stash manager. Helpers find
 * the boss through its BossHittable parts, and WaitFor gives up after 1000 frames with a failed
 * assertion.
 */
using System.Linq;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Round.Boss;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario.Tasks;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Tests.Round
{
    public class BossTests : CombatTest
    {
        private const float MeleeDistance = 4f; // the boss's, in RoundScene

        [Test]
        public void The_boss_comes_strikes_twice_fights_on_is_stunned_by_the_shots_and_his_death_wins_the_round()
        {
            StartMission(round: RoundScene.BossRound);
            Assert.That(Do("show"), Does.Contain("bossHPSlider = 200").And.Contain("bossName: 首领"));
            IPlayerManager player = Bean<IPlayerManager>();

            // The HP check below shows that no damage landed while the boss was approaching.
            WaitFor(() => Vector3.Distance(Boss().transform.position, player.GetCurrentPlayerPosition()) < MeleeDistance);
            Assert.That(Vector3.Distance(Boss().transform.position, RoundScene.BossSpawn), Is.GreaterThan(15f), "he came round the wall");
            Assert.That(player.GetCurrentPlayerHP(), Is.EqualTo(100f), "no strike from afar");
            // Each pass captures HP before waiting, so every entry is one drop. Two strikes
            // landing in the same frame would be summed into one entry and could exceed 10.
            float[] strikes = new float[3];
            for (int strike = 0; strike < strikes.Length; strike++)
            {
                float hp = player.GetCurrentPlayerHP();
                WaitFor(() => player.GetCurrentPlayerHP() < hp);
                strikes[strike] = hp - player.GetCurrentPlayerHP();
            }
            Assert.That(strikes, Is.All.InRange(5f, 10f), "two strikes, then he fights on");

            // Fires every 0.3 s until the Die state. The Time.time assertion caps the loop at 60 s
            // of game time.
            while (Boss().GetComponent<Animator>().GetInteger("AnimationState") != (int)BossAnimationState.Die)
            {
                Assert.That(Time.time, Is.LessThan(60f));
                AimAt(BossHittable(HittableType.Body).transform.position);
                Fire();
                EngineLoop.Run(0.3f);
            }
            Assert.That(Boss().GetComponent<Animator>().GetBool("Hit"), Is.True, "stunned");
            Assert.That(Do("show"), Does.Contain("bossHPSlider = 0"));

            // Three seconds lets the round end and the menu scene load.
            Do("wait 3");
            Assert.That(Bean<IInfoStashManager>().GetRoundStatus(), Is.EqualTo(RoundStatus.Win));
            Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo(Scenes.Menu));
        }

        [Test]
        public void Damage_under_the_stun_threshold_adds_up_until_it_stuns_and_the_reaction_is_of_the_part_hit()
        {
            StartMission(round: RoundScene.BossRound);
            Animator animator = Boss().GetComponent<Animator>();
            IBossManager boss = Bean<IBossManager>();

            // Three body hits of 25: a total of 50 leaves Hit false and 75 sets it. So the stun
            // threshold lies above 50 and at most 75.
            boss.TransmitHit(BossHittable(HittableType.Body), 25f, Vector3.zero);
            boss.TransmitHit(BossHittable(HittableType.Body), 25f, Vector3.zero);
            Assert.That(animator.GetBool("Hit"), Is.False);
            boss.TransmitHit(BossHittable(HittableType.Body), 25f, Vector3.zero);
            Assert.That(animator.GetBool("Hit"), Is.True);
            Assert.That(HitClip(animator), Is.EqualTo("HitBody"));

            Do("wait 1");
            // After the stun the count restarts. Two head hits (50) do not stun, so the override
            // clip stays HitBody until the third head hit swaps it to HitHead. HP ends at 200 −
            // 6×25 = 50.
            boss.TransmitHit(BossHittable(HittableType.Head), 25f, Vector3.zero);
            boss.TransmitHit(BossHittable(HittableType.Head), 25f, Vector3.zero);
            Assert.That(HitClip(animator), Is.EqualTo("HitBody"), "the damage counts anew after a stun");
            boss.TransmitHit(BossHittable(HittableType.Head), 25f, Vector3.zero);
            Assert.That(HitClip(animator), Is.EqualTo("HitHead"));
            Assert.That(Do("show"), Does.Contain("bossHPSlider = 50"));
        }

        [Test]
        public void Killed_on_his_way_the_boss_wins_the_round_all_the_same()
        {
            StartMission(round: RoundScene.BossRound);

            // One hit of 200 equals the full boss HP shown at start, so he dies before reaching
            // the player.
            Bean<IBossManager>().TransmitHit(BossHittable(HittableType.Head), 200f, Vector3.zero);
            Assert.That(Boss().GetComponent<Animator>().GetInteger("AnimationState"), Is.EqualTo((int)BossAnimationState.Die));
            Do("wait 3");

            Assert.That(Bean<IInfoStashManager>().GetRoundStatus(), Is.EqualTo(RoundStatus.Win));
        }

        [Test]
        public void The_players_death_makes_the_boss_celebrate_and_the_round_is_lost()
        {
            StartMission(round: RoundScene.BossRound);
            Animator animator = Boss().GetComponent<Animator>();

            // 100 damage equals the player's full HP, as checked in the first test.
            Bean<IPlayerManager>().HitPlayer(100f, Vector3.zero);
            Do("wait 2");

            Assert.That(animator.GetInteger("AnimationState"), Is.EqualTo((int)BossAnimationState.Celebrate));
            Do("wait 1");
            Assert.That(Bean<IInfoStashManager>().GetRoundStatus(), Is.EqualTo(RoundStatus.Lose));
        }

        [Test]
        public void A_boss_that_gives_way_to_a_new_one_leaves_no_obstacle_for_the_mobs_where_he_stood()
        {
            StartMission(round: RoundScene.BossRound);
            Do("wait 1");
            IBossManager boss = Bean<IBossManager>();
            Vector3 stood = boss.GetBossPosition();
            // The old position is taken before a new boss is spawned from the scene's spawn task.
            boss.SpawnBoss(Object.FindObjectOfType<SpawnBossActionTask>().Boss, RoundScene.BossSpawn, Quaternion.identity);
            // This point sits 3 units beyond the old spot, on the line from the player through it,
            // so the mob's path to the player crosses that spot. For example, with the player at
            // the origin and stood at (0,0,10), behind is (0,0,13).
            Vector3 behind = stood + (stood - Bean<IPlayerManager>().GetCurrentPlayerPosition()).normalized * 3f;
            Bean<ISwarmManager>().SpawnEnemy("BaseEnemy", behind, Quaternion.identity, 1);
            EngineLoop.Frame();
            Transform mob = Enemies().Single().transform;

            float closest = float.MaxValue;
            for (int frame = 0; frame < 60; frame++)
            {
                EngineLoop.Frame();
                // Scaling drops the mob's height before measuring its distance to stood.
                closest = Mathf.Min(closest, Vector3.Distance(Vector3.Scale(mob.position, new Vector3(1f, 0f, 1f)), stood));
            }
            Assert.That(closest, Is.LessThan(1.5f), "the mob walks straight through the place");
        }

        private static string HitClip(Animator animator)
        {
            // Reads the name of the clip currently overriding the "Hit" slot. The cast throws if
            // the controller is not an AnimatorOverrideController.
            return ((AnimatorOverrideController)animator.runtimeAnimatorController)["Hit"].name;
        }

        private static void WaitFor(System.Func<bool> condition)
        {
            for (int frame = 0; frame < 1000 && !condition(); frame++)
                EngineLoop.Frame();
            Assert.That(condition(), Is.True);
        }

        /// <summary>The boss's model.</summary>
        private static GameObject Boss()
        {
            // The body hittable's parent is taken as the boss model.
            return BossHittable(HittableType.Body).transform.parent.gameObject;
        }

        private static BossHittable BossHittable(HittableType part)
        {
            // Single throws when the scene holds none or several hittables of the requested part.
            return Object.FindObjectsOfType<BossHittable>().Single(hittable => hittable.HittableType == part);
        }
    }
}
