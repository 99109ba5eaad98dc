/*
 * Checks that the touch pad turns the camera and that the weapon follows it. It also checks the
 * turn button, which faces a mob that is behind the player.
 */
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;

namespace Brarorix.Tests.Round
{
    public class AimTests : CombatTest
    {
        [Test]
        public void The_touch_pad_turns_the_camera_and_the_players_aim_and_the_turn_button_faces_a_mob_behind_him()
        {
            StartMission();
            Bean<IShootManager>().SetAutoAttackState(false);
            float yaw = Yaw(Camera().forward);

            // A drag of 320 pixels to the right, a quarter of the screen's width, is expected to
            // turn 0.5 rad, about 28.6 degrees.
            Do("click TouchPad.OnDrag 640,360");
            Do("click TouchPad.OnDrag 960,360");
            Do("click TouchPad.OnEndDrag");

            Assert.That(Mathf.DeltaAngle(yaw, Yaw(Camera().forward)), Is.EqualTo(0.5f * Mathf.Rad2Deg).Within(0.1f),
                "a quarter of the screen to the right turns half a radian to the right");
            Assert.That(Vector3.Angle(Object.FindObjectOfType<WeaponIKPoints>().WeaponPivot.forward, Camera().forward), Is.LessThan(0.1f));
            Assert.That(Do("show"), Does.Not.Contain("turnButton"), "the mobs are before him");

            // Three more drags turn the mobs out of view, so the turn button appears.
            Drag(640f, 0f);
            Drag(640f, 0f);
            Drag(640f, 0f);
            Assert.That(Commands.Execute("show"), Does.Contain("turnButton [button]"));
            Vector3 player = Bean<IPlayerManager>().GetCurrentPlayerPosition();
            // The mob that the turn button will face, looked up by the ID the game UI controller
            // picks.
            Vector3 mob = Bean<ISwarmManager>().GetEnemyContainerInfoByID(Bean<IGameUIController>().GetEnemyIDForTurn()).Position;
            Do("click turnButton.OnPointerDown");

            // After the press, the camera's yaw points at that mob within 5 degrees.
            Assert.That(Mathf.DeltaAngle(Yaw(mob - player), Yaw(Camera().forward)), Is.EqualTo(0f).Within(5f));
            Assert.That(Do("show"), Does.Not.Contain("turnButton"));
        }
    }
}
