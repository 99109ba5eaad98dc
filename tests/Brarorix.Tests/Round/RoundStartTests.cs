/*
 * Starts the default mission and checks the state once it has loaded: the location is the active
 * scene with the round's own scene loaded beside it, the path map is built, the player stands at
 * his start, the loading view is gone, and the game view shows the mission's task.
 */
using Brarorix.Concept.Global.Loading;
using Brarorix.Concept.Round.Path;
using Brarorix.Concept.Round.Player;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Tests.Round
{
    public class RoundStartTests : RoundTest
    {
        [Test]
        public void Starting_a_mission_loads_its_location_and_path_map_spawns_the_player_and_opens_the_game_view_with_the_task()
        {
            StartMission();

            Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo(RoundScene.Location));
            Assert.That(SceneManager.GetSceneByName("RoundMainT1_1").isLoaded, Is.True);
            Assert.That(Bean<IPathManager>().DirectionsMapInited(), Is.True);
            Assert.That(Bean<IPlayerManager>().GetCurrentPlayerPosition(), Is.EqualTo(RoundScene.PlayerStart));
            Assert.That(Object.FindObjectOfType<LoadingView>(), Is.Null, "the loading view is closed");
            Assert.That(Do("show"), Does.StartWith("[GameView]").And.Contain("missionText: " + Task));
        }
    }
}
