/*
 * Runs the tutorial round under the player simulator and samples its aim at each shot until the
 * Menu scene loads. A shot is detected as a drop in the current weapon's cartridge ammo between
 * frames. A rise, from reloading, or the scene change only resets the baseline. At each shot the
 * test records the smallest angle between the camera's forward and the direction to any enemy's
 * body or head.
 */
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.Camera.Behaviour;
using Brarorix.Concept.Round.Inventory;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Tests.Round
{
    public class AutoplayTests : CombatTest
    {
        [Test]
        public void Autoplay_aims_at_the_nearest_robot_and_shoots_it_down_till_the_wave_ends()
        {
            StartTutorial();
            Bean<IShootManager>().SetAutoAttackState(false);
            IInventoryManager inventory = Bean<IInventoryManager>();

            Do("click PlayerControllSimulator.StartSimulation");
            Assert.That(Bean<ICameraManager>().GetCurrentMode().GetName(), Is.EqualTo(CameraBehaviourNames.HardControllThirdPersonCameraBehaviourName));

            List<float> aims = new List<float>();
            int ammo = inventory.GetCurrentWeaponConfig().CartrigeAmmo;
            while (SceneManager.GetActiveScene().name != Scenes.Menu)
            {
                // Stops a run that has not reached the Menu after 120 s of game time.
                Assert.That(Time.time, Is.LessThan(120f));
                EngineLoop.Frame();
                if (SceneManager.GetActiveScene().name == Scenes.Menu || inventory.GetCurrentWeaponConfig().CartrigeAmmo >= ammo)
                {
                    ammo = inventory.GetCurrentWeaponConfig().CartrigeAmmo;
                    continue;
                }
                ammo = inventory.GetCurrentWeaponConfig().CartrigeAmmo;
                aims.Add(Enemies().SelectMany(enemy => new[] { enemy.transform.position, Head(enemy).position })
                    .Min(part => Vector3.Angle(Camera().forward, part - Camera().position)));
            }

            Assert.That(aims.Count, Is.GreaterThanOrEqualTo(5), "shots");
            // At least 80% of the shots must land within 10 degrees of a robot.
            Assert.That(aims.Count(angle => angle < 10f), Is.GreaterThanOrEqualTo(aims.Count * 0.8f), "at a robot's body or head, give or take its accuracy");
            IInfoStashManager stash = Bean<IInfoStashManager>();
            Assert.That(stash.GetRoundStatus(), Is.EqualTo(RoundStatus.Win));
            Assert.That(stash.GetRewardForRound().KillCount, Is.GreaterThanOrEqualTo(1), "the first robot shot down, the second down or hit in the head (the tutorial's lesson) before they killed him");
        }
    }
}
