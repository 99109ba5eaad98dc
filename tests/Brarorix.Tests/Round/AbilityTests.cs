/*
 * Checks the shoot-area ability in a round: its button appears after a cooldown, and a use kills
 * the mobs within its radius, counts those kills in the round's reward and starts the cooldown
 * again. Invincibility and auto attack off keep the player alive and stop his own shots from
 * killing the mobs first.
 */
using System.Linq;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario.Tasks;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Round.SuperAbilities;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;

namespace Brarorix.Tests.Round
{
    public class AbilityTests : CombatTest
    {
        [Test]
        public void The_ability_button_shows_after_its_cooldown_and_its_shots_kill_the_mobs_around_then_it_cools_down_again()
        {
            StartMission();
            Bean<IPlayerManager>().SetInvincible(true);
            Bean<IShootManager>().SetAutoAttackState(false);
            // After 10 s only the cooldown slider shows, and after 20 s the button replaces it, so
            // the cooldown ends somewhere between the two.
            Do("wait 10");
            Assert.That(Commands.Execute("show"), Does.Not.Contain("abilityButton").And.Contain("ablityCoolDownSlider"));
            Do("wait 10");
            Assert.That(Commands.Execute("show"), Does.Contain("abilityButton [button]").And.Not.Contain("ablityCoolDownSlider"));
            // Taken before the use, so that the dead mobs' disabled colliders can be checked
            // afterwards.
            SwarmHittable[] enemies = Enemies();

            UseTheAbility();

            Assert.That(enemies.Select(enemy => enemy.HittableCollider.enabled), Is.All.False, "dead");
            Assert.That(Bean<IAbilityManager>().AbilityIsAvailable(AbilityType.ShootArea), Is.False);
            Assert.That(Commands.Execute("show"), Does.Not.Contain("abilityButton").And.Contain("ablityCoolDownSlider"));
            // Time is back at normal speed once the slow-motion shots end.
            Assert.That(Time.timeScale, Is.EqualTo(1f));
            Do("wait 1");
            // Two of the ability's shots are counted as headshots in the round's reward.
            Assert.That(Bean<IInfoStashManager>().GetRewardForRound().HeadShotsCount, Is.EqualTo(2), "shots in the head");
        }

        [Test]
        public void The_ability_spares_the_mobs_beyond_its_radius()
        {
            StartMission();
            Bean<IPlayerManager>().SetInvincible(true);
            Bean<IShootManager>().SetAutoAttackState(false);
            // Overrides the kill task's needKillCount with 3 through SceneBuilder.
            SceneBuilder.Set(Object.FindObjectOfType<KillWaitTask>(), "needKillCount", 3);
            Do("wait 20");
            // Spawns a mob 15 units along z, outside the ability's reach; the filter picks it out
            // as the only mob beyond z 10.
            Bean<ISwarmManager>().SpawnEnemy("BaseEnemy", new Vector3(0f, 0f, 15f), Quaternion.identity, 1);
            SwarmHittable far = Enemies().Single(enemy => enemy.transform.position.z > 10f);

            UseTheAbility();

            Assert.That(Enemies().Where(enemy => enemy.HittableCollider.enabled), Is.EqualTo(new[] { far }), "alive");
            // The far mob is untouched and still has full HP.
            Assert.That(HP(far), Is.EqualTo(100f));
        }

        [Test]
        public void In_the_street_the_ability_shoots_the_wave_and_the_pedestrians_around_and_the_result_counts_the_multikill()
        {
            StartMission(round: RoundScene.WalkRound);
            Do("wait 20");
            // The walk brings the wave of two robots; the ability then also hits the pedestrians
            // near the player.
            WalkTheStreet();
            Assert.That(Enemies(), Has.Length.EqualTo(2), "the wave came after the walk");

            UseTheAbility();
            Do("wait 1");

            IInfoStashManager stash = Bean<IInfoStashManager>();
            Assert.That(stash.GetRoundStatus(), Is.EqualTo(RoundStatus.Win), "the wave's robots dead, not only the pedestrians");
            Assert.That(stash.GetRewardForRound().KillCount, Is.GreaterThanOrEqualTo(4), "the two robots and the pedestrians about");
            Assert.That(stash.GetRewardForRound().MultikillCount, Is.GreaterThanOrEqualTo(3), "three kills or more in a row");
        }

        /// <summary>A tap on the ability button, and the frames until the game view is back (its shots are shown in
        /// slow motion).</summary>
        private static void UseTheAbility()
        {
            // The game view is gone right after the tap. The loop runs until it returns and stops
            // after 3000 frames even if it never does, which leaves the next assertions to fail.
            Commands.Execute("click abilityButton.OnPointerDown");
            Assert.That(Object.FindObjectOfType<GameView>(), Is.Null, "the ability's shots are shown without it");
            for (int frame = 0; frame < 3000 && Object.FindObjectOfType<GameView>() == null; frame++)
                EngineLoop.Frame();
        }
    }
}
