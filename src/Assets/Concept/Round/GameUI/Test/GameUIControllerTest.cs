/*
 * Integration tests that load a dedicated scene and check how the real IGameUIController drives
 * IGameView. Dependencies are mocked through TestUtils.Mock before LoadScene and then inspected
 * with NSubstitute's Received. The message test checks translation, display and timed removal. The
 * indicator tests feed fake enemy positions through a mocked swarm manager and watch repaint and
 * return calls on the view.
 */
using System.Collections;
using System.Collections.Generic;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NSubstitute.ClearExtensions;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.GameUI.Test
{
    public class GameUIControllerTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "GameUIControllerTestScene";

        [UnityTest]
        public IEnumerator TextMessagesWorks()
        {
            var localizationManager = TestUtils.Mock<ILocalizationManager>();
            localizationManager.Translate(Arg.Any<string>()).Returns("Kill all humans!");

            var gameView = TestUtils.Mock<IGameView>();
            
            yield return LoadScene();

            var controller = this.context.GetBean<IGameUIController>();
            
            // Asks for a 0.1 s message; the controller must translate the key once and pass the
            // translated text to the view.
            controller.ShowMessage("Don't kill all humans", 0.1f);
            localizationManager.Received(1).Translate("Don't kill all humans");
            
            gameView.Received(1).ShowMessage("Kill all humans!");
            // Waiting 0.15 s, past the 0.1 s duration, the message must have been removed exactly
            // once.
            yield return new WaitForSeconds(0.15f);
            gameView.Received(1).DestroyMessage();

        }
       
        #region Indicators

        [UnityTest]
        public IEnumerator Try_Draw_Indicators()
        {
            var swarmManager = TestUtils.Mock<ISwarmManager>();
            List<int> ids = null;
            // With WhenForAnyArgs, the ref parameter matches any call, and the callback fills the
            // list argument (index 2) with IDs 0, 1 and 2.
            swarmManager.WhenForAnyArgs(manager => manager.GetEnemiesIDInRadius(Arg.Any<Vector3>(), Arg.Any<float>(), ref ids)).Do(info =>
            {
                var idlist = (List<int>) info[2];
                idlist.Add(0);
                idlist.Add(1);
                idlist.Add(2);
            });
            
            // Each lookup builds a fresh object at unit distance: ID 0 ahead, 1 to the right, 2
            // behind, while the player is at the origin and the camera faces forward.
            swarmManager.GetEnemyContainerInfoByID(Arg.Any<int>()).Returns(x =>
            {
                var enemyObject = new GameObject();
                var id = (int) x[0];
                switch (id)
                {
                    case 0:
                        enemyObject.transform.position = Vector3.forward;
                        break;
                    case 1:
                        enemyObject.transform.position = Vector3.right;
                        break;
                    case 2:
                        enemyObject.transform.position = Vector3.back;
                        break;
                }
                return new EnemyContainerInfo(new EnemyContainer
                {
                    InitedObject = enemyObject,
                    HittableComponents = new SwarmHittable[0]
                });
            });
            
            var playerManager = TestUtils.Mock<IPlayerManager>();
            playerManager.GetCurrentPlayerPosition().Returns(Vector3.zero);

            var cameraManager = TestUtils.Mock<ICameraManager>();
            cameraManager.GetGameCameraForward().Returns(Vector3.forward);

            yield return LoadScene();

            var gameView = context.GetBean<IGameView> ();
            // Expects exactly two repaints across the three enemies, and the turn button shown.
            gameView.Received(2).RepaintDangerousIndicator(Arg.Any<int>(), Arg.Any<float>(), Arg.Any<float>());
            gameView.Received().SetTurnButtonStatus(true);
        }
        
        [UnityTest]
        public IEnumerator Change_Indicator()
        {
            var swarmManager = TestUtils.Mock<ISwarmManager>();
            List<int> ids = null;
            // Only ID 0 is reported, so a single indicator is tracked.
            swarmManager.WhenForAnyArgs(manager => manager.GetEnemiesIDInRadius(Arg.Any<Vector3>(), Arg.Any<float>(), ref ids)).Do(info =>
            {
                var idlist = (List<int>) info[2];
                idlist.Add(0);
            });
            
            swarmManager.GetEnemyContainerInfoByID(Arg.Any<int>()).Returns(x =>
            {
                var enemyObject = new GameObject();
                var id = (int) x[0];
                switch (id)
                {
                    case 0:
                        // The enemy starts ten units directly behind the player.
                        enemyObject.transform.position = Vector3.back * 10f;
                        break;
                }
                return new EnemyContainerInfo(new EnemyContainer
                {
                    InitedObject = enemyObject,
                    HittableComponents = new SwarmHittable[0]
                });
            });
            
            var playerManager = TestUtils.Mock<IPlayerManager>();
            playerManager.GetCurrentPlayerPosition().Returns(Vector3.zero);

            var cameraManager = TestUtils.Mock<ICameraManager>();
            cameraManager.GetGameCameraForward().Returns(Vector3.forward);
            
            // -1 means "not captured yet", so only the first repaint's rotation and alpha are
            // kept.
            var startRotation = -1f;
            var startAlpha = -1f;

            var gameView = TestUtils.Mock<IGameView>();
            gameView.When(view => view.RepaintDangerousIndicator(Arg.Any<int>(), Arg.Any<float>(), Arg.Any<float>())).Do(info =>
            {
                if (startRotation == -1f)
                { 
                    startRotation = (float) info[1];
                }

                if (startAlpha == -1f)
                {
                    startAlpha = (float) info[2];
                }
            });

            yield return LoadScene();
            
            Assert.That(startRotation, Is.Not.EqualTo(0));
            Assert.That(startAlpha, Is.Not.EqualTo(0));

            var newRotation = -1f;
            var newAlpha = -1f;
            
            // This adds a second callback. The first one has already captured its values and no
            // longer changes them, so this one records the first repaint after the enemy moves.
            gameView.When(view => view.RepaintDangerousIndicator(Arg.Any<int>(), Arg.Any<float>(), Arg.Any<float>())).Do(info =>
            {
                if (newRotation == -1f)
                { 
                    newRotation = (float) info[1];
                }

                if (newAlpha == -1f)
                {
                    newAlpha = (float) info[2];
                }
            });
            
            // Moves the enemy to one unit behind and slightly right, which changes both direction
            // and distance, so the rotation and alpha must differ from the start values.
            swarmManager.GetEnemyContainerInfoByID(Arg.Any<int>()).Returns(x =>
            {
                var enemyObject = new GameObject();
                var id = (int) x[0];
                switch (id)
                {
                    case 0:
                        enemyObject.transform.position = Vector3.back + Vector3.right * 0.1f;
                        break;
                }
                return new EnemyContainerInfo(new EnemyContainer
                {
                    InitedObject = enemyObject,
                    HittableComponents = new SwarmHittable[0]
                });
            });
            
            // The test relies on the controller repainting within 0.02 s.
            yield return new WaitForSeconds(0.02f); 
            
            Assert.That(startRotation, Is.Not.EqualTo(newRotation));
            Assert.That(startAlpha, Is.Not.EqualTo(newAlpha));
            
            // ClearSubstitute drops the configured callbacks and return values, so the swarm mock
            // no longer reports ID 0 and the controller must return that indicator.
            swarmManager.ClearSubstitute();
            
            yield return new WaitForSeconds(0.02f);

            gameView.Received().ReturnDangerousIndicator(0);
        }
        
        #endregion

    }
}
