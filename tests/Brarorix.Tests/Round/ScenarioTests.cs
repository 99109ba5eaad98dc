/*
 * Drives three endings of a round's scenario and checks, for each one, the round status and kill
 * count left in the info stash and that the menu scene is active afterwards. Killing the
 * tutorial's wave wins. A kill-wait step whose wait condition is set bad loses. The player's death
 * loses when he never shoots back.
 */
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Menu.Result;
using System.Linq;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario.Tasks;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Tests.Round
{
    public class ScenarioTests : CombatTest
    {
        [Test]
        public void Killing_the_wave_ends_its_step_the_scenario_ends_and_the_win_is_stashed_with_its_reward_before_the_menu_loads()
        {
            StartTutorial();
            Assert.That(Enemies(), Has.Length.EqualTo(2), "the wave's action task spawned them");

            // the player turns to each robot as it comes and fires (the tutorial turns the auto attack off after the first)
            while (SceneManager.GetActiveScene().name != Scenes.Menu && Time.time < 60f)
            {
                Vector3 player = Bean<IPlayerManager>().GetCurrentPlayerPosition();
                SwarmHittable nearest = Enemies().Where(enemy => HP(enemy) > 0f).OrderBy(enemy => Vector3.Distance(enemy.transform.position, player)).FirstOrDefault();
                if (nearest != null)
                {
                    AimAt(nearest.transform.position);
                    Fire();
                }
                EngineLoop.Run(0.5f);
            }

            IInfoStashManager stash = Bean<IInfoStashManager>();
            Assert.That(stash.GetRoundStatus(), Is.EqualTo(RoundStatus.Win));
            MissionReward reward = stash.GetRewardForRound();
            // The tutorial can end on a headshot before the second robot's death counts, so only
            // one kill is certain.
            Assert.That(reward.KillCount, Is.GreaterThanOrEqualTo(1), "the first robot, then the second or a shot in its head");
            Assert.That(reward.KillPoints, Is.EqualTo(reward.KillCount), "a point a kill");
            Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo(Scenes.Menu));
        }

        [Test]
        public void A_step_whose_wait_ends_badly_loses_the_round()
        {
            StartMission();
            // Both robots are killed below, so only this flag can make the step lose. The loss
            // then comes from the wait's result, while the kill count still reads 2.
            Object.FindObjectOfType<KillWaitTask>().GoodWaitCondition = false;

            foreach (SwarmHittable enemy in Enemies())
                Bean<ISwarmManager>().TransmitHit(enemy, 100f, enemy.transform.position);
            Do("wait 3");

            IInfoStashManager stash = Bean<IInfoStashManager>();
            Assert.That(stash.GetRoundStatus(), Is.EqualTo(RoundStatus.Lose));
            Assert.That(stash.GetRewardForRound().KillCount, Is.EqualTo(2));
            Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo(Scenes.Menu));
        }

        [Test]
        public void The_players_death_ends_the_scenario_with_a_loss_that_is_stashed_before_the_menu_loads()
        {
            StartMission();
            Bean<IShootManager>().SetAutoAttackState(false);

            Do("wait 20");

            IInfoStashManager stash = Bean<IInfoStashManager>();
            Assert.That(stash.GetRoundStatus(), Is.EqualTo(RoundStatus.Lose));
            Assert.That(stash.GetRewardForRound().KillCount, Is.EqualTo(0));
            Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo(Scenes.Menu));
        }
    }
}
