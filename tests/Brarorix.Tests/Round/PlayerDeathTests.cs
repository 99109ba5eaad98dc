/*
 * Plays a mission with the auto attack off and checks how mob damage kills the player: the HP drop
 * and its blood in the shown view, the camera moving to the ragdoll, the lost round stashed and
 * the menu scene loaded. It also checks that an invincible player stays alive at a fixed HP and
 * that a dead player's trigger fires nothing. Each wait loop also stops at a Time.time limit, so a
 * player who is never hit or never dies fails the asserts instead of hanging the run.
 */
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.Inventory;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Tests.Round
{
    public class PlayerDeathTests : CombatTest
    {
        [Test]
        public void A_mobs_attack_lowers_the_players_HP_on_the_game_view_and_at_zero_he_falls_and_the_round_is_lost()
        {
            StartMission();
            Bean<IShootManager>().SetAutoAttackState(false);
            IPlayerManager player = Bean<IPlayerManager>();
            // Runs frames until the first hit lands; one mob attack must take the HP from 100 to
            // 90, as the next assert checks.
            while (player.GetCurrentPlayerHP() == 100f && Time.time < 20f)
                EngineLoop.Frame();

            Assert.That(player.GetCurrentPlayerHP(), Is.EqualTo(90f), "the mob's attack damage");
            Assert.That(Commands.Execute("show"), Does.Contain("HP = 90").And.Match(@"bloodEmitter/Blood\d \[image\]"), "and blood on the screen");
            while (player.IsPlayerAlive() && Time.time < 30f)
                EngineLoop.Frame();
            Assert.That(player.GetCurrentPlayerHP(), Is.EqualTo(0f));
            Assert.That(Bean<ICameraManager>().GetFollowTarget().name, Does.StartWith("PlayerRagdoll"));

            Do("wait 3");
            Assert.That(Bean<IInfoStashManager>().GetRoundStatus(), Is.EqualTo(RoundStatus.Lose));
            Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo(Scenes.Menu));
        }

        [Test]
        public void An_invincible_player_keeps_a_tenth_of_his_HP_and_a_fallen_one_fires_no_shot()
        {
            StartMission();
            Bean<IShootManager>().SetAutoAttackState(false);
            IPlayerManager player = Bean<IPlayerManager>();
            player.SetInvincible(true);
            Do("wait 12");
            Assert.That(player.GetCurrentPlayerHP(), Is.EqualTo(0.1f));
            Assert.That(player.IsPlayerAlive(), Is.True);

            player.SetInvincible(false);
            while (player.IsPlayerAlive() && Time.time < 30f)
                EngineLoop.Frame();
            // The clip count is read before and after a shot from the dead player and must match,
            // since a fired shot would spend one round.
            int clip = Bean<IInventoryManager>().GetCurrentWeaponConfig().CartrigeAmmo;
            Fire();
            Assert.That(Bean<IInventoryManager>().GetCurrentWeaponConfig().CartrigeAmmo, Is.EqualTo(clip));
        }
    }
}
