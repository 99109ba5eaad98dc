/*
 * Play-mode tests of the missions UI controller against MissionsUIControllerTestScene. The
 * missions manager is stubbed to report every round passed and to return the mission lines held by
 * a MissionsUIControllerTestStuff object in the scene. The tests then drive the controller and
 * check which scene names the mocked load-scene manager was asked to load or to check for
 * readiness.
 */
using System.Collections;
using System.Collections.Generic;
using Brarorix.Concept.Common.TestHelpers;
using NSubstitute;
using UnityEngine;
using UnityEngine.SceneManagement;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Injectro.Test.Integration;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Menu.Missions.Test
{
    public class MissionsUIControllerTest : BaseLoadSceneForTest
    {
        protected override string SceneName {
            get {
                return "MissionsUIControllerTestScene";
            }
        }

        [UnityTest]
        public IEnumerator Switch_And_Start_Rounds()
        {
            MockManagers();

            yield return LoadScene();

            var testStuff = Object.FindObjectOfType<MissionsUIControllerTestStuff>();
            var controller = context.GetBean<IMissionsUIController>();
            var loadSceneManager = context.GetBean<ILoadSceneManager>();

            controller.OnOpen();
            controller.StartCurrentRound();
            loadSceneManager.Received().LoadSceneAsync("Test0", Arg.Any<LoadSceneMode>(), Arg.Any<bool>());

            // Two steps one way and one back leave a net single step in the false direction from
            // the start, which must map to Test1.
            controller.ChangeMission(false);
            controller.ChangeMission(false);
            controller.ChangeMission(true);
            controller.StartCurrentRound();
            loadSceneManager.Received().LoadSceneAsync("Test1", Arg.Any<LoadSceneMode>(), Arg.Any<bool>());

            controller.MissionsLineClicked(testStuff.TestLines[1]);
            controller.StartCurrentRound();
            loadSceneManager.Received().LoadSceneAsync("Test2", Arg.Any<LoadSceneMode>(), Arg.Any<bool>());
        }

        [UnityTest]
        public IEnumerator Start_Load_Location()
        {
            MockManagers();

            yield return LoadScene();

            var testStuff = Object.FindObjectOfType<MissionsUIControllerTestStuff>();
            var controller = context.GetBean<IMissionsUIController>();
            var loadSceneManager = context.GetBean<ILoadSceneManager>();

            controller.OnOpen();

            float f;
            loadSceneManager.Received().SceneIsReady("Test3", out f, false);

            controller.LineDownloadClicked(testStuff.TestLines[2]);

            // Waits a second before checking for the readiness query with true.
            yield return new WaitForSeconds(1f);

            loadSceneManager.Received().SceneIsReady("Test3", out f, true);
        }

        private void MockManagers()
        {
            var missionsManager = TestUtils.Mock<IMissionsManager>();
                missionsManager.GetAvaibleMissionsLines().Returns(
                    info => {
                        // The lookup runs at call time, after LoadScene, because the stub is set
                        // up before the scene and its stuff object exist.
                        var tmp = Object.FindObjectOfType<MissionsUIControllerTestStuff>();
                        return tmp.TestLines;
                    }

                );
                missionsManager.IsRoundPassed(Arg.Any<int>()).Returns(true);
        }
    }

    /// <summary>
    /// Scene holder for the mission lines fed to the stubbed manager.
    /// </summary>
    public class MissionsUIControllerTestStuff : MonoBehaviour
    {
        public List<MissionsLine> TestLines;
    }

}
