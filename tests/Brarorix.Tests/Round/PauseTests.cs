/*
 * Tests of the pause view. Pausing sets the time scale to 0 and the mixer to its Paused snapshot;
 * resuming brings back 1 and Normal; quitting loads the menu scene with both restored. The second
 * test checks that while paused the mobs neither move nor hurt the player over 15 s of waiting,
 * and that they move again after resuming.
 */
using System.Linq;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Round.Player;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

namespace Brarorix.Tests.Round
{
    public class PauseTests : RoundTest
    {
        [Test]
        public void Pause_stops_time_and_sound_resume_restarts_them_and_quit_loads_the_menu()
        {
            StartMission();
            AudioMixer mixer = Object.FindObjectOfType<SoundManager>().Mixer;

            Do("click GameView.Pause");
            // The pause view replaces the game view and shows the mission's description.
            Assert.That(Do("show"), Does.StartWith("[PauseView]").And.Contain("missionDescriptionText: " + Description).And.Not.Contain("[GameView]"));
            Assert.That(Time.timeScale, Is.EqualTo(0f));
            Assert.That(mixer.CurrentSnapshot.name, Is.EqualTo("Paused"));

            Do("click PauseView.Resume");
            Assert.That(Do("show"), Does.StartWith("[GameView]").And.Not.Contain("[PauseView]"));
            Assert.That(Time.timeScale, Is.EqualTo(1f));
            Assert.That(mixer.CurrentSnapshot.name, Is.EqualTo("Normal"));

            Do("click GameView.Pause");
            Do("click PauseView.Quit");
            Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo(Scenes.Menu));
            // Quit was pressed while paused, so the menu must still get time scale 1 and the
            // Normal snapshot.
            Assert.That(Time.timeScale, Is.EqualTo(1f));
            Assert.That(mixer.CurrentSnapshot.name, Is.EqualTo("Normal"));
        }

        [Test]
        public void While_paused_the_mobs_neither_walk_nor_hit_and_after_resuming_they_go_on()
        {
            StartMission();
            Do("click GameView.Pause");
            // Positions are taken after pausing, so any later movement shows as a difference.
            Vector3[] paused = Enemies().Select(enemy => enemy.transform.position).ToArray();

            Do("wait 15");

            // Positions are compared exactly, so any movement during the 15 s fails the test.
            Assert.That(Enemies().Select(enemy => enemy.transform.position), Is.EqualTo(paused));
            Assert.That(Bean<IPlayerManager>().GetCurrentPlayerHP(), Is.EqualTo(100f));
            Do("click PauseView.Resume");
            // Checked straight after the resume click: the mobs have moved from their paused
            // positions.
            Assert.That(Enemies().Select(enemy => enemy.transform.position), Is.Not.EqualTo(paused));
        }
    }
}
