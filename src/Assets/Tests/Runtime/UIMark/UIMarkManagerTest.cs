/*
 * Play-mode test that mocks the camera manager and game view, loads the scene and shows a waypoint
 * mark on the Target object. It then checks the screen positions passed to UpdateUIMarker. For
 * each case the target is moved, the game view mock is cleared, and a new callback asserts the
 * position. One frame is then yielded so the mark manager reports again. A target in view must map
 * to the screen centre, and one far to a side must land on that screen edge, within 0.1 pixels.
 */
using System.Collections;
using NSubstitute;
using NSubstitute.ClearExtensions;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Injectro.Test.Integration;
using NUnit.Framework;
using NUnit.Framework.Constraints;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.UIMark.Test
{
    public class UIMarkManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "UIMarkManagerTest";

        [UnityTest]
        public IEnumerator UIMarkManager_Works()
        {
            var cameraManager = TestUtils.Mock<ICameraManager>();
            var gameView = TestUtils.Mock<IGameView>();
            // The camera is resolved on each call, so the scene's camera exists by the time the
            // mark manager asks for it.
            cameraManager.GetMainCamera().Returns(info => GameObject.Find("Main Camera").GetComponent<UnityEngine.Camera>());
            yield return LoadScene();
            
            var target = GameObject.Find("Target");
            var markManager = context.GetBean<IUIMarkManager>();
            var id = markManager.ShowMark(UIMarkType.Waypoint, target.transform);
            // The id returned by ShowMark must be registered with the game view exactly once.
            gameView.Received(1).AddUIMarker(id, Arg.Any<UIMarkBase>());
            
            // The main camera's pixel size gives the expected centre and edge coordinates.
            float screenHeight = UnityEngine.Camera.main.pixelHeight;
            float screenWidth = UnityEngine.Camera.main.pixelWidth;
            float epsilon = 0.1f;
            
            //Case: on object
            gameView.When(g => g.UpdateUIMarker(Arg.Any<int>(), Arg.Any<Vector3>()))
                .Do(info =>
                {
                    // info[1] is the screen position argument of UpdateUIMarker.
                    var position = (Vector3) info[1];
                    Assert.That(Mathf.Abs(screenHeight/2f - position.y), Is.LessThanOrEqualTo(epsilon));
                    Assert.That(Mathf.Abs(screenWidth/2f - position.x), Is.LessThanOrEqualTo(epsilon));
                });
            
            // One frame passes so the mark manager calls UpdateUIMarker and runs the assertion
            // above.
            yield return null;
            
            //Case: right from center
            target.transform.position = new Vector3(100f, 0f, 10f);
            
            // Clearing drops the earlier callback and the recorded calls, so only the new
            // expectation runs.
            gameView.ClearSubstitute(ClearOptions.All);
            gameView.When(g => g.UpdateUIMarker(Arg.Any<int>(), Arg.Any<Vector3>()))
                .Do(info =>
                {
                    var position = (Vector3) info[1];
                    Assert.That(Mathf.Abs(screenHeight/2f - position.y), Is.LessThanOrEqualTo(epsilon));
                    // Right edge: x equals the screen width, and y stays at mid height.
                    Assert.That(Mathf.Abs(screenWidth - position.x), Is.LessThanOrEqualTo(epsilon));
                });
            
            yield return null;
            
            //Case: left from center
            target.transform.position = new Vector3(-100f, 0f, 10f);
            
            gameView.ClearSubstitute(ClearOptions.All);
            gameView.When(g => g.UpdateUIMarker(Arg.Any<int>(), Arg.Any<Vector3>()))
                .Do(info =>
                {
                    var position = (Vector3) info[1];
                    Assert.That(Mathf.Abs(screenHeight/2f - position.y), Is.LessThanOrEqualTo(epsilon));
                    // Left edge: x near 0.
                    Assert.That(Mathf.Abs(position.x), Is.LessThanOrEqualTo(epsilon));
                });
            
            yield return null;
            
            //Case: top from center
            target.transform.position = new Vector3(0f, 100f, 10f);
            
            gameView.ClearSubstitute(ClearOptions.All);
            gameView.When(g => g.UpdateUIMarker(Arg.Any<int>(), Arg.Any<Vector3>()))
                .Do(info =>
                {
                    var position = (Vector3) info[1];
                    // Top edge: y equals the screen height, since Unity screen y grows upward from
                    // the bottom.
                    Assert.That(Mathf.Abs(screenHeight - position.y), Is.LessThanOrEqualTo(epsilon));
                    Assert.That(Mathf.Abs(screenWidth/2f - position.x), Is.LessThanOrEqualTo(epsilon));
                });

            yield return null;
            
            //Case: bottom from center
            target.transform.position = new Vector3(0f, -100f, 10f);
            
            gameView.ClearSubstitute(ClearOptions.All);
            gameView.When(g => g.UpdateUIMarker(Arg.Any<int>(), Arg.Any<Vector3>()))
                .Do(info =>
                {
                    var position = (Vector3) info[1];
                    // Bottom edge: y near 0.
                    Assert.That(Mathf.Abs(position.y), Is.LessThanOrEqualTo(epsilon));
                    Assert.That(Mathf.Abs(screenWidth/2f - position.x), Is.LessThanOrEqualTo(epsilon));
                });

            yield return null;
            
            // Hide test
            markManager.HideMark(id);
            // HideMark must disable the same id on the game view exactly once.
            gameView.Received(1).DisableUIMarker(id);
        }
    }
}
