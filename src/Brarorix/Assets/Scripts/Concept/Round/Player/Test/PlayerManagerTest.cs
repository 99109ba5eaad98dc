/*
 * Play-mode tests for the player manager. Each manager test mocks the pool and scenario managers,
 * loads a test scene and takes IPlayerManager from the injection context. It then drives the
 * manager and checks HP, death, aiming, weapon animations and weapon parenting against objects
 * found through PlayerManagerTestStuff. The mocks return scene objects from lambdas, so the lookup
 * runs when the manager calls them, after the scene has loaded. One test uses RotateLimiter
 * directly and needs no scene. The raised time scale from the aiming test is reset after every
 * test.
 */
using System.Collections;
using System.Linq;
using NSubstitute;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NUnit.Framework;
using UnityEngine;
using static UnityEngine.Object;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.Player.Test 
{
    public class PlayerManagerTest : BaseLoadSceneForTest
    {
        private bool sceneLoaded;
        private IScenarioManager   scenarioManager;
        private Inventory.IInventoryManager inventoryManager;
        private Transform testTransform;



        /// <summary>
        /// Scene that the base class loads when a test yields LoadScene.
        /// </summary>
        protected override string SceneName => "PlayerManagerTestScene";


        #region EditorMode

        [UnityTest]
        public IEnumerator Invoke_PlayerManager_PlayerHPOperationsTest()
        {
            // Spawning the player from the pool with a position and rotation returns the player
            // already placed in the scene, not a new instance.
            var poolManager = TestUtils.Mock<IPoolManager>();			
            poolManager.GetFromPool(Arg.Any<GameObject>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>())
                    .Returns(info => FindObjectOfType<PlayerManagerTestStuff>().ScenePlayer);
						
						
            // The start transform is also found when the manager asks for it, because the scene is
            // not loaded yet at this point.
            scenarioManager  = TestUtils.Mock<IScenarioManager>() as IScenarioManager;
            scenarioManager.GetPlayerStartTransform().Returns(info => FindObjectOfType<PlayerManagerTestStuff>().SceneStartPoint);
            yield return LoadScene();

            
    
            // The expected values follow from a 100 HP maximum: 100 minus 20 is 80, plus 10 is 90,
            // and a huge heal is capped back at 100.
            var playerManager = context.GetBean<IPlayerManager>();
            Assert.That(playerManager.GetCurrentPlayerHP(), Is.EqualTo(100));
            Assert.That(playerManager.IsPlayerAlive(), Is.EqualTo(true));

            playerManager.HitPlayer(20f, Vector3.zero);
            Assert.That(playerManager.GetCurrentPlayerHP(), Is.EqualTo(80));

            playerManager.HealPlayer(10);
            Assert.That(playerManager.GetCurrentPlayerHP(), Is.EqualTo(90));

            playerManager.HealPlayer(10000000);
            Assert.That(playerManager.GetCurrentPlayerHP(), Is.EqualTo(100));

            // Death pooling is set up only now, just before the lethal hits. Returning an object
            // to the pool deactivates it, and the single-argument GetFromPool returns the scene
            // ragdoll, activated, which the final assertions check.
            poolManager.ReturnToPool(Arg.Any<GameObject>()).Returns(info => 
            {
                ((GameObject)info[0]).SetActive(false);
                return true;
            });
            poolManager.GetFromPool(Arg.Any<GameObject>()).Returns(info => 
            {
                var ragdoll = FindObjectOfType<PlayerManagerTestStuff>().SceneRagdoll;
                ragdoll.SetActive(true);

                return ragdoll;
            });

            // With invincibility on, 1000 damage must leave HP above zero and the player alive.
            playerManager.SetInvincible(true);
            playerManager.HitPlayer(1000f, Vector3.zero);

            Assert.That(playerManager.GetCurrentPlayerHP(), Is.GreaterThan(0));
            Assert.That(playerManager.IsPlayerAlive(), Is.EqualTo(true));

            playerManager.SetInvincible(false);
            playerManager.HitPlayer(1000f, Vector3.zero);

            Assert.That(playerManager.GetCurrentPlayerHP(), Is.EqualTo(0));
            Assert.That(playerManager.IsPlayerAlive(), Is.EqualTo(false));
            // After death the ragdoll from the pool mock must be active and the player object
            // inactive.
            Assert.That(FindObjectOfType<PlayerManagerTestStuff>().SceneRagdoll.activeSelf, Is.EqualTo(true));
            Assert.That(FindObjectOfType<PlayerManagerTestStuff>().ScenePlayer.activeSelf, Is.EqualTo(false));
        }

        [UnityTest]
        public IEnumerator Invoke_RotateLimiterTest()
        {
            // Sets a 90-degree limit around Y. The two rotations below ask for twice that, 180
            // degrees, in each direction.
            int yLimit = 90;

            Quaternion rootRotation = Quaternion.identity;
            Quaternion rotation = Quaternion.identity;
            var oldRotation = rotation;

            RotateLimiter rotateLimiter = new RotateLimiter{
            YLimit = yLimit
            };
            bool isClampedY = false;

            // Identity against an identity root is within the limit, so the rotation must come
            // back unchanged and not flagged.
            rotateLimiter.ClampRotation(rootRotation, ref rotation, out isClampedY);
            Assert.IsFalse(isClampedY);
            Assert.AreEqual(Quaternion.Angle(rotation, oldRotation), 0);
            
            rotation = Quaternion.Euler(0, yLimit * 2, 0);
            // A 180-degree yaw must be flagged and cut back to 90 degrees from identity. The int
            // cast drops the fractional part of the measured angle.
            rotateLimiter.ClampRotation(rootRotation, ref rotation, out isClampedY);
            Assert.IsTrue(isClampedY);
            Assert.AreEqual((int)Quaternion.Angle(rotation, oldRotation), yLimit);

            rotation = Quaternion.Euler(0, -yLimit * 2, 0);
            rotateLimiter.ClampRotation(rootRotation, ref rotation, out isClampedY);
            Assert.IsTrue(isClampedY);
            Assert.AreEqual((int)Quaternion.Angle(rotation, oldRotation), yLimit);

            // Yielding once lets the method run as a Unity coroutine test.
            yield return null;
        }

        #endregion

        #region PlayMode

        [UnityTest]
        public IEnumerator Invoke_PlayerManager_PlayerLookAtTest()
        {						
            MockPoolManager();

            scenarioManager = TestUtils.Mock<IScenarioManager>() as IScenarioManager;
            scenarioManager.GetPlayerStartTransform().Returns(info => FindObjectOfType<PlayerManagerTestStuff>().SceneStartPoint);

            yield return LoadScene();

            // WaitForSeconds counts scaled time, so each 3-second wait below lasts about one real
            // second. ResetTimeScale puts the scale back after the test.
            Time.timeScale = 3;

            var playerManager = context.GetBean<IPlayerManager>();
            var testStuff = FindObjectOfType<PlayerManagerTestStuff>();
            var player = FindObjectOfType<PlayerManagerTestStuff>().ScenePlayer;
            // Later assertions read the rotation of this weapon's IK points prefab.
            playerManager.SetWeapon(testStuff.SceneWeapon1);
            playerManager.SetPlayerLookAtDirection(Vector3.forward);
            yield return new WaitForSeconds(3);
            // Both vectors have unit length, so a dot above 0.5 means the player faces within 60
            // degrees of the requested direction.
            Assert.That(Vector3.Dot(player.transform.forward, Vector3.forward), 
            Is.GreaterThan(0.5f));
            
            playerManager.SetPlayerLookAtDirection(Vector3.back);
            yield return new WaitForSeconds(3);
            Assert.That(Vector3.Dot(player.transform.forward, Vector3.back), 
            Is.GreaterThan(0.5f));

            playerManager.SetPlayerLookAtDirection(Vector3.right);
            yield return new WaitForSeconds(3);
            Assert.That(Vector3.Dot(player.transform.forward, Vector3.right), 
            Is.GreaterThan(0.5f));

            playerManager.SetPlayerLookAtDirection(Vector3.forward);
            yield return new WaitForSeconds(3);
            Assert.That(Vector3.Dot(testStuff.SceneWeapon1.WeaponIKSettings.IKPointsPrefab.transform.forward, Vector3.forward), 
            Is.GreaterThan(0.8f));

            // Up plus forward has a length of about 1.414, so a dot above 0.8 means the IK points
            // face within about 55 degrees of it. No frame passes between setting the direction
            // and asserting.
            playerManager.SetPlayerLookAtDirection(Vector3.up + Vector3.forward);
            Assert.That(Vector3.Dot(testStuff.SceneWeapon1.WeaponIKSettings.IKPointsPrefab.transform.forward, Vector3.up + Vector3.forward), 
            Is.GreaterThan(0.8f));

            playerManager.SetPlayerLookAtDirection(Vector3.up - Vector3.forward);
            Assert.That(Vector3.Dot(testStuff.SceneWeapon1.WeaponIKSettings.IKPointsPrefab.transform.forward, Vector3.up + Vector3.forward), 
            Is.GreaterThan(0.8f));


            playerManager.SetPlayerLookAtDirection(Vector3.forward);
            yield return TestUtils.WaitForEndFrames(2);

            var oldRotation = testStuff.SceneWeapon1.WeaponIKSettings.IKPointsPrefab.transform.rotation;
            var angle = Quaternion.Angle(oldRotation,
                testStuff.SceneWeapon1.WeaponIKSettings.IKPointsPrefab.transform.rotation);
                
            // The cast happens before the division, so this is integer division: a limit of 90
            // gives 45, and a limit of 75 gives 37.
            var halfLimit = (int)testStuff.SceneWeapon1.WeaponIKSettings.RotationLimiter.YLimit / 2;
            playerManager.SetPlayerLookAtDirection(Vector3.back);
            yield return TestUtils.WaitForEndFrames(2);

            // Turning from forward to back must rotate the IK points by more than half the
            // rotation limit within two frames.
            Assert.Greater(Mathf.Abs(angle -  Quaternion.Angle(oldRotation,
                testStuff.SceneWeapon1.WeaponIKSettings.IKPointsPrefab.transform.rotation)), halfLimit);

        }


        [UnityTest]
        public IEnumerator Invoke_PlayerManager_PlayerWeaponAnims()
        {						
            var poolManager = TestUtils.Mock<IPoolManager>();			
            poolManager.GetFromPool(Arg.Any<GameObject>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>())
                    .Returns(info => FindObjectOfType<PlayerManagerTestStuff>().ScenePlayer);
									
            scenarioManager = TestUtils.Mock<IScenarioManager>() as IScenarioManager;
            scenarioManager.GetPlayerStartTransform().Returns(info => FindObjectOfType<PlayerManagerTestStuff>().SceneStartPoint);

            yield return LoadScene();

            var playerManager = context.GetBean<IPlayerManager>();
            // The assertions read layer index 1 of the player's Animator. Indexing [0] throws if
            // that layer has no current clip.
            var playerAnimator = FindObjectOfType<PlayerManagerTestStuff>().ScenePlayer.GetComponent<Animator>();

            playerManager.PlayerShoot(Vector3.forward);
            yield return new WaitForSeconds(0.5f);
            // Half a second after a shot, the layer is expected to be back on the pistol idle
            // clip. The further 1.5 seconds lets the shot finish before the reload starts.
            Assert.That(playerAnimator.GetCurrentAnimatorClipInfo(1)[0].clip.name, Is.EqualTo("idle_pistol"));
            yield return new WaitForSeconds(1.5f);

            playerManager.PlayerReload();
            yield return new WaitForSeconds(0.5f);
            Assert.That(playerAnimator.GetCurrentAnimatorClipInfo(1)[0].clip.name, Is.EqualTo("WeaponReload"));

        }

        [UnityTest]
        public IEnumerator Invoke_PlayerManager_PlayerWeapon()
        {						
            MockPoolManager();
					
            scenarioManager = TestUtils.Mock<IScenarioManager>() as IScenarioManager;
            scenarioManager.GetPlayerStartTransform().Returns(info => FindObjectOfType<PlayerManagerTestStuff>().SceneStartPoint);
            yield return LoadScene();

            var playerManager = context.GetBean<IPlayerManager>();
            var testStuff = FindObjectOfType<PlayerManagerTestStuff>();

            // Setting a weapon must parent its model under the player, and switching weapons must
            // detach the previous model.
            playerManager.SetWeapon(testStuff.SceneWeapon1);
            Assert.That(testStuff.SceneWeapon1.GameModel.transform.IsChildOf(testStuff.ScenePlayer.transform), 
                Is.EqualTo(true));

            playerManager.SetWeapon(testStuff.SceneWeapon2);
            Assert.That(testStuff.SceneWeapon1.GameModel.transform.IsChildOf(testStuff.ScenePlayer.transform), 
                Is.EqualTo(false));
            Assert.That(testStuff.SceneWeapon2.GameModel.transform.IsChildOf(testStuff.ScenePlayer.transform), 
                Is.EqualTo(true));

        }

        [TearDown]
        public void ResetTimeScale() 
        {
            // Runs after every test, so the raised scale from the aiming test cannot change the
            // timing of later tests.
            Time.timeScale = 1;
        }

        /// <summary>
        /// Shared pool mock for the aiming and weapon tests. Unlike the HP test it has no ragdoll,
        /// and it returns whatever object is passed in.
        /// </summary>
        private void MockPoolManager()
        {
            var poolManager = TestUtils.Mock<IPoolManager>();	
            poolManager.GetFromPool(Arg.Any<GameObject>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>())
                    .Returns(info => FindObjectOfType<PlayerManagerTestStuff>().ScenePlayer);
			
            // Returns the requested object itself, activated and reset to the origin with no
            // rotation, so prefabs referenced by weapon configs are used in place.
            poolManager.GetFromPool(Arg.Any<GameObject>()).Returns(info => 
            {
                var obj = (GameObject)info[0];
                obj.SetActive(true);
                obj.transform.position = Vector3.zero;
                obj.transform.rotation = Quaternion.identity;
                return obj;
            });

				
            // Unparenting here means an object returned to the pool no longer counts as a child of
            // the player.
            poolManager.ReturnToPool(Arg.Any<GameObject>()).Returns(info => 
            {
                var obj = (GameObject)info[0];
                obj.SetActive(false);
                obj.transform.parent = null;

                return true;
            });

            // IK points requested from the pool are the same object that was passed in, so code
            // reading IKPointsPrefab sees the same transform.
            poolManager.GetFromPool(Arg.Any<WeaponIKPoints>()).Returns(info =>
            {
                return info[0] as WeaponIKPoints;
            });
        }

        #endregion
    }
}
