using System;
using System.Linq;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Round.AvaliableArea;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.Inventory;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Brarorix.Tests.Round
{
    public class ScenarioStepsTests : CombatTest
    {
        [Test]
        public void The_rounds_steps_show_their_messages_turn_the_auto_attack_area_gate_fog_and_camera_and_the_timer_s_end_loses()
        {
            // The tutorial: the gun fires by itself at the first robot; then the auto attack is off, and a headshot ends it.
            StartTutorial();
            Assert.That(Do("show"), Does.Contain("Message(Clone): 准星对准机器人时，枪会自动开火"));
            // The enemies are taken before either has died, so the first two are the tutorial's
            // two robots.
            SwarmHittable first = Enemies()[0], second = Enemies()[1];
            // Both robots are watched from the same point, z below -4, so the two shot counts
            // compare.
            WaitFor(() => first.transform.position.z < -4f);
            Assert.That(ShotsWhileAimedAt(first, 0.5f), Is.GreaterThan(0), "the auto attack");
            // A 100 hit kills the first robot outright; the tutorial's next message waits on that
            // kill.
            Bean<ISwarmManager>().TransmitHit(first, 100f, first.transform.position);
            WaitFor(() => Object.FindObjectsOfType<MessageItem>().Any(message => message.Text.text == "自动射击已关闭：瞄准机器人的头部，按下开火按钮"));
            WaitFor(() => second.transform.position.z < -4f);
            // A whole second with the crosshair on it, twice the first window, and still no shot.
            Assert.That(ShotsWhileAimedAt(second, 1f), Is.EqualTo(0), "no auto attack");
            // The hit goes to the head's hittable, not the body's; that headshot ends the round,
            // so the kill count stays at 1.
            Bean<ISwarmManager>().TransmitHit(Head(second).GetComponent<SwarmHittable>(), 100f, Head(second).position);
            Do("wait 1");
            Assert.That(Bean<IInfoStashManager>().GetRoundStatus(), Is.EqualTo(RoundStatus.Win));
            Assert.That(Bean<IInfoStashManager>().GetRewardForRound().KillCount, Is.EqualTo(1), "the headshot ended it before its robot's death counted");

            // The walk: the dark wall; at the last waypoint the gate opens, the area closes round him and the fog thickens.
            StartMission(round: RoundScene.WalkRound);
            Assert.That(Do("show"), Does.Contain("Message(Clone): 跟着标记穿过街道").And.Not.Contain("fog"));
            // Exactly one dark wall stands before the walk.
            Assert.That(Object.FindObjectsOfType<Animator>().Count(animator => animator.name.StartsWith("InvisibleWallDark")), Is.EqualTo(1));
            GameObject gate = Object.FindObjectsOfType<BoxCollider>().Single(box => box.name == "Gate").gameObject;
            WalkTheStreet();
            Assert.That(gate.activeSelf, Is.False);
            IAvaliableAreaManager area = Bean<IAvaliableAreaManager>();
            Assert.That(area.GetAreaRadius(), Is.EqualTo(10f));
            // The radius is 10 m, yet a point 1009.5 m off still counts as in; the check includes
            // the area's margin.
            Assert.That(area.IsInArea(RoundScene.Waypoints[1] + Vector3.right * 1009.5f), Is.True, "round the last waypoint, with the area's margin");
            Do("wait 2");
            Assert.That(Do("show"), Does.Contain("Message(Clone): 大门打开了，机器人从雾中来了！").And.Contain("fog 5-40 m"));

            // The boss: a camera follows his coming, a cut-scene while he roars (no game view, the camera orbiting him,
            // the player invincible), then the player's camera and a strike that kills.
            StartMission(round: RoundScene.BossRound);
            Assert.That(Do("show"), Does.Contain("[Camera] BasicCameraBehaviour"));
            // The orbit mode marks the cut-scene.
            WaitFor(() => Mode() == CameraBehaviourNames.OrbitCameraName);
            Assert.That(Object.FindObjectOfType<GameView>(), Is.Null);
            IPlayerManager player = Bean<IPlayerManager>();
            // A 100 hit leaves him alive only because the cut-scene makes him invincible.
            player.HitPlayer(100f, Vector3.zero);
            Assert.That(player.IsPlayerAlive(), Is.True, "invincible");
            WaitFor(() => Mode() == CameraBehaviourNames.ThirdPersonCameraName);
            Assert.That(Object.FindObjectOfType<GameView>(), Is.Not.Null);
            WaitFor(() => !player.IsPlayerAlive());

            // Down to half his HP, the player has ten seconds; he steps out of the boss's reach and the time runs out.
            StartMission(round: RoundScene.BossRound);
            // A new mission boots again, so the player manager is fetched anew.
            player = Bean<IPlayerManager>();
            WaitFor(() => player.GetCurrentPlayerHP() <= 50f);
            Assert.That(Do("show"), Does.Contain("Message(Clone): 生命值过低：十秒内击败首领！").And.Contain("timerText: 00:10"));
            // Pulling the stick down walks him back; the two clicks take up the three seconds from
            // 00:10 to 00:07.
            Do("click MoveJoystick.OnPointerDown 0,-100");
            Do("click MoveJoystick.OnPointerUp");
            Assert.That(Do("show"), Does.Contain("timerText: 00:07"), "counting down");
            Do("wait 10");
            // He is alive when the time runs out, yet the round is lost: the timer's end alone
            // loses it.
            Assert.That(player.IsPlayerAlive(), Is.True);
            Assert.That(Bean<IInfoStashManager>().GetRoundStatus(), Is.EqualTo(RoundStatus.Lose));
        }

        /// <summary>The shots fired in those seconds with the crosshair on the robot and the fire button untouched.</summary>
        private static int ShotsWhileAimedAt(SwarmHittable robot, float seconds)
        {
            IInventoryManager inventory = Bean<IInventoryManager>();
            AimAt(robot.transform.position);
            int ammo = inventory.GetCurrentWeaponConfig().CartrigeAmmo;
            EngineLoop.Run(seconds);
            // The clip before minus the clip after is the shots fired, e.g. 30 - 27 = 3, as long
            // as no reload falls in the window.
            return ammo - inventory.GetCurrentWeaponConfig().CartrigeAmmo;
        }

        private static string Mode()
        {
            return Bean<ICameraManager>().GetCurrentMode().GetName();
        }

        private static void WaitFor(Func<bool> condition)
        {
            // At most 1500 frames, then the assert fails instead of looping forever.
            for (int frame = 0; frame < 1500 && !condition(); frame++)
                EngineLoop.Frame();
            Assert.That(condition(), Is.True);
        }
    }
}
