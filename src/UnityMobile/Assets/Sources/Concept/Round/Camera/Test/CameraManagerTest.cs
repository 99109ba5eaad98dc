/*
 * Play-mode tests that load a scene, put the CameraManager into a camera mode, make it follow a
 * scripted target and judge the result by what CameraTestHelper's trigger touched. Each test
 * follows the same order: load the scene, resolve beans from context, set the mode, wait one
 * second, set the follow target, activate one path on the helper, then let MoveTarget run for a
 * fixed time. CamPathContainer.Awake hides every route's checkpoints and only the chosen route is
 * activated, so PassedCheckpoints counts distinct checkpoints of that route. TriggeredBlockers
 * must stay empty.
 */
using Brarorix.Concept.Round.Input;
using Brarorix.Injectro.Test.Integration;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.Camera.Test
{
    public class CameraManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "CameraManagerTestScene";

        [UnityTest]
        public System.Collections.IEnumerator Camera_follows_the_target()
        {
            yield return LoadScene();

            var cameraManager = context.GetBean<CameraManager>();
            // Found by name, so the scene must contain an object called CameraTarget.
            var camTarget = GameObject.Find("CameraTarget").transform;
            var helper = Object.FindObjectOfType<CameraTestHelper>();
            cameraManager.SetMode(CameraBehaviourNames.BasicCameraName);
            // Gives the new mode a second before a follow target is set.
            yield return new WaitForSeconds(1);
            cameraManager.SetFollowTarget(camTarget);
            // The path must be set before MoveTarget, because the helper's Update indexes
            // currentPath.
            helper.currentPath = helper.Paths[0];
            helper.currentPath.Activate();

            helper.MoveTarget = true;
            // Seven seconds of motion must touch both checkpoints of path 0; the list only grows,
            // so a touch at any moment counts.
            yield return new WaitForSeconds(7);
            helper.MoveTarget = false;

            Assert.That(helper.PassedCheckpoints.Count, Is.EqualTo(2), "Not all checkpoints passed");
            yield return null;
        }

        [UnityTest]
        public System.Collections.IEnumerator Does_not_fall_through_wall()
        {
            yield return LoadScene();

            var cameraManager = context.GetBean<CameraManager>();
            var camTarget = GameObject.Find("CameraTarget").transform;
            var helper = Object.FindObjectOfType<CameraTestHelper>();
            cameraManager.SetMode(CameraBehaviourNames.BasicCameraName);
            yield return new WaitForSeconds(1);
            cameraManager.SetFollowTarget(camTarget);
            helper.currentPath = helper.Paths[2];
            helper.currentPath.Activate();

            helper.MoveTarget = true;
            // Path 2 runs for 14 s; three checkpoints must be reached with no blocker contact.
            yield return new WaitForSeconds(14);
            helper.MoveTarget = false;

            Assert.That(helper.PassedCheckpoints.Count, Is.EqualTo(3), "Not all checkpoints passed");
            Assert.That(helper.TriggeredBlockers.Count, Is.EqualTo(0), "Collide with some blockers");
            yield return null;
        }

        [UnityTest]
        public System.Collections.IEnumerator Does_not_follows_blocked_target()
        {
            yield return LoadScene();

            var cameraManager = context.GetBean<CameraManager>();
            var camTarget = GameObject.Find("CameraTarget").transform;
            var helper = Object.FindObjectOfType<CameraTestHelper>();
            cameraManager.SetMode(CameraBehaviourNames.BasicCameraName);
            yield return new WaitForSeconds(1);
            cameraManager.SetFollowTarget(camTarget);
            helper.currentPath = helper.Paths[3];
            helper.currentPath.Activate();

            helper.MoveTarget = true;
            // Path 3 runs for 8 s with the same two checks.
            yield return new WaitForSeconds(8);
            helper.MoveTarget = false;

            Assert.That(helper.PassedCheckpoints.Count, Is.EqualTo(3), "Not all checkpoints passed");
            Assert.That(helper.TriggeredBlockers.Count, Is.EqualTo(0), "Collide with some blockers");
            yield return null;
        }

        [UnityTest]
        public System.Collections.IEnumerator Behaviours_changes()
        {
            yield return LoadScene();

            var cameraManager = context.GetBean<CameraManager>();
            var camTarget = GameObject.Find("CameraTarget").transform;
            var helper = Object.FindObjectOfType<CameraTestHelper>();
            cameraManager.SetMode(CameraBehaviourNames.BasicCameraName);
            yield return new WaitForSeconds(1);
            cameraManager.SetFollowTarget(camTarget);
            helper.currentPath = helper.Paths[4];
            helper.currentPath.Activate();

            helper.MoveTarget = true;
            yield return new WaitForSeconds(2);
            // Switches to the hard-follow mode partway along the route and then back; the checks
            // cover the whole 7 s across both switches.
            cameraManager.SetMode(CameraBehaviourNames.HardFollowName);
            yield return new WaitForSeconds(2);
            cameraManager.SetMode(CameraBehaviourNames.BasicCameraName);
            yield return new WaitForSeconds(3);
            helper.MoveTarget = false;

            Assert.That(helper.PassedCheckpoints.Count, Is.EqualTo(3), "Not all checkpoints passed");
            Assert.That(helper.TriggeredBlockers.Count, Is.EqualTo(0), "Collide with some blockers");
            yield return null;
        }

        [UnityTest]
        public System.Collections.IEnumerator Orbit_camera_works_properly()
        {
            yield return LoadScene();

            var cameraManager = context.GetBean<CameraManager>();
            var inputManager = context.GetBean<IInputManager>();
            // Fixed sensitivity, so the raised input maps to a known rate.
            inputManager.SetSensivity(1f);
            var camTarget = GameObject.Find("CameraTarget").transform;
            var helper = Object.FindObjectOfType<CameraTestHelper>();
            cameraManager.SetMode(CameraBehaviourNames.ControllableOrbitCameraName);
            yield return new WaitForSeconds(1);
            cameraManager.SetFollowTarget(camTarget);
            helper.currentPath = helper.Paths[5];
            helper.currentPath.Activate();

            helper.MoveTarget = true;

            // A frame-counted timer is used instead of WaitForSeconds because input has to be
            // raised on every frame.
            var timer = 12f;

            while (timer > 0f)
            {
                // Vertical 1 and horizontal 0 are raised each frame for 12 s.
                inputManager.RaiseInputEvent(InputType.Vertical, 1, true);
                inputManager.RaiseInputEvent(InputType.Horizontal, 0, true);
                timer -= Time.deltaTime;
                yield return null;
            }

            timer = 2f;
            
            while (timer > 0f)
            {
                // Then pure horizontal input is raised each frame for 2 s.
                inputManager.RaiseInputEvent(InputType.Vertical, 0, true);
                inputManager.RaiseInputEvent(InputType.Horizontal, 1, true);
                timer -= Time.deltaTime;
                yield return null;
            }
            
            // MoveTarget is still on here, so the target keeps moving while the counts are read.
            Assert.That(helper.PassedCheckpoints.Count, Is.EqualTo(3), "Not all checkpoints passed");
            Assert.That(helper.TriggeredBlockers.Count, Is.EqualTo(0), "Collide with some blockers");
            yield return null;
        }
    }
}
