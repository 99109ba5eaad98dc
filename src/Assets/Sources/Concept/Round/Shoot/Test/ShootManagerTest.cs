/*
 * Play-mode tests that load a scene containing ShootManager with mocked player, swarm, camera,
 * inventory and input managers. They capture the callback ShootManager subscribes for shoot input
 * and call it directly. Each test takes a weapon config and camera rotation from the scene's
 * ShootManagerTestStuff, calls WeaponChanged, fires, and checks hits through TransmitHit calls on
 * the swarm mock.
 */
using System.Collections;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.Input;
using Brarorix.Concept.Round.Inventory;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Test.Integration;
using Brarorix.Concept.Common.TestHelpers;

using NSubstitute;

using NUnit.Framework;

using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.Shoot.Test
{
    public class ShootManagerTest : BaseLoadSceneForTest
    {
        private ISwarmManager swarmManager;
        private IShootManager shootManager;
        /// <summary>
        /// ShootManager's Shoot method, captured from the input mock when PostResolved subscribes
        /// it.
        /// </summary>
        private System.Action<float> shootAction;

        protected override string SceneName
        {
            get
            {
                return "ShootManagerTestScene";
            }
        }

        [UnityTest]
        public IEnumerator Shooting_Test()
        {
            yield return PrepareForTest(0);

            shootManager.WeaponChanged();
            
            shootAction(1);
            yield return new WaitForSeconds(0.1f);

            RotateCamera(0);
            shootAction(1);
            yield return new WaitForSeconds(0.1f);

            RotateCamera(1);
            shootAction(1);
            yield return new WaitForSeconds(0.1f);

            UnityEngine.Object.FindObjectOfType<ShootManagerTestStuff>().TestWall.SetActive(true);
            shootAction(1);
            yield return new WaitForSeconds(0.1f);

            swarmManager.Received(2).TransmitHit(Arg.Any<Hittable>(), Arg.Any<float>(), Arg.Any<Vector3>());
        }

        [UnityTest]
        public IEnumerator FireRate_Test()
        {
            yield return PrepareForTest(1);

            shootManager.WeaponChanged();

            int shootCount = 0;
            swarmManager.When(manager => manager.TransmitHit(Arg.Any<Hittable>(), Arg.Any<float>(), Arg.Any<Vector3>()))
                .Do(info => { shootCount++; });

            float startTimer = Time.time;
            while (Time.time - startTimer < 1.0f)
            {
                shootAction(1);
                yield return new WaitForEndOfFrame();
            }

            Assert.That(shootCount, Is.InRange(9, 11));
        }

        [UnityTest]
        public IEnumerator Scatter_Test()
        {
            yield return PrepareForTest(2);

            shootManager.WeaponChanged();
            RotateCamera(2);

            float time = 0;
            while (true)
            {
                shootAction(1);
                yield return new WaitForEndOfFrame();
                time += Time.deltaTime;
                if (time >= 1)
                    break;
            }

            ShootManagerTestStuff testStuff = UnityEngine.Object.FindObjectOfType<ShootManagerTestStuff>();
            Hittable smallTarget = testStuff.SmallHittable;
            Hittable bigTarget = testStuff.BigHittable;

            swarmManager.Received().TransmitHit(smallTarget, Arg.Any<float>(), Arg.Any<Vector3>());
            swarmManager.Received().TransmitHit(bigTarget, Arg.Any<float>(), Arg.Any<Vector3>());
        }

        [UnityTest]
        public IEnumerator Range_Test()
        {
            yield return PrepareForTest(3);

            float lastDamage = 0;
            swarmManager.When(manager => manager.TransmitHit(Arg.Any<Hittable>(), Arg.Any<float>(), Arg.Any<Vector3>()))
                .Do(info =>
                {
                    lastDamage = (float)info[1];
                });

            shootManager.WeaponChanged();
            RotateCamera(3);

            ShootManagerTestStuff testStuff = UnityEngine.Object.FindObjectOfType<ShootManagerTestStuff>();

            // Shoot runs synchronously, so the checks below see its calls without yielding.
            shootAction(1);

            swarmManager.Received().TransmitHit(Arg.Any<Hittable>(), Arg.Any<float>(), Arg.Any<Vector3>());
            Assert.GreaterOrEqual(lastDamage, 90);
            Assert.GreaterOrEqual(110, lastDamage);


            // Cleared so the next Received check counts only the second shot.
            swarmManager.ClearReceivedCalls();

            // Lets the cooldown from the first shot pass.
            yield return new WaitForSeconds(0.1f);
            testStuff.NearTarget.gameObject.SetActive(false);

            shootAction(1);

            swarmManager.Received().TransmitHit(Arg.Any<Hittable>(), Arg.Any<float>(), Arg.Any<Vector3>());
            Assert.GreaterOrEqual(lastDamage, 45);
            Assert.GreaterOrEqual(55, lastDamage);
        }

        /// <summary>
        /// Mocks are set up before LoadScene. Their return values are lambdas, so scene objects are
        /// found when the mock is called, after loading.
        /// </summary>
        private IEnumerator PrepareForTest(int weaponIndex)
        {
            IPlayerManager playerManager = TestUtils.Mock<IPlayerManager>();
            playerManager.GetProjectionMuzzlePoint().Returns(info =>
            UnityEngine.Object.FindObjectOfType<ShootManagerTestStuff>().MuzzlePoint.transform.position);
            playerManager.AvaibleToShoot().Returns(true);

            swarmManager = TestUtils.Mock<ISwarmManager>();

            ICameraManager cameraManager = TestUtils.Mock<ICameraManager>();
            cameraManager.GetShootRay().Returns(info => 
            {
                Vector3 crosshairPointInWorld = UnityEngine.Object.FindObjectOfType<ShootManagerTestStuff>().Crosshair.position;
                // The crosshair RectTransform's position is used as the screen point.
                return UnityEngine.Object.FindObjectOfType<UnityEngine.Camera>().ScreenPointToRay(crosshairPointInWorld);
            });
            cameraManager.GetGameCameraForward().Returns(info => UnityEngine.Object.FindObjectOfType<UnityEngine.Camera>().transform.forward);


            IInventoryManager inventoryManager = TestUtils.Mock<IInventoryManager>();
            inventoryManager.AvaibleToShoot().Returns(true);
            inventoryManager.GetCurrentWeaponConfig().Returns(info => 
            UnityEngine.Object.FindObjectOfType<ShootManagerTestStuff>().WeaponConfigs[weaponIndex]);

            IInputManager inputManager = TestUtils.Mock<IInputManager>();
            inputManager.When(manager => manager.SubscribeToInputEvent(InputType.Shoot, Arg.Any<System.Action<float>>()))
            .Do(info => shootAction = (System.Action<float>)info[1]);

            yield return LoadScene();

            shootManager = context.GetBean<IShootManager>();
        }

        private void RotateCamera(int rotationIndex)
        {
            // Sets the main camera's Euler angles to the chosen entry.
            UnityEngine.Camera.main.transform.eulerAngles = UnityEngine.Object.FindObjectOfType<ShootManagerTestStuff>().CameraRotations[rotationIndex];
        }
    }
}
