/*
 * Play-mode tests that mock the remote config, pool and scenario managers and load the swarm
 * scene. They then spawn enemies through ISwarmManager and poll a target trigger every frame. The
 * pool mock hands out the scene's pre-placed enemy objects in order instead of creating new ones.
 * The scenario mock makes TargetTransform the swarm's target. Every test sets up the mocks before
 * loading the scene, and each wait loop ends only when the trigger count matches.
 */
using System.Collections;
using NSubstitute;
using NSubstitute.Core;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.RemoteConfig;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NUnit.Framework;
using UnityEngine;
using static UnityEngine.Object;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.Swarm.Test
{
    public class SwarmManagerTest : BaseLoadSceneForTest
    {
        /// <summary>
        /// Counts pool requests. TestGetFromPool uses it as the index into Enemies, and
        /// MockTestInfrastructure resets it to 0.
        /// </summary>
        private int getObjectsCount;
        private SwarmManagerTestStuff testStuff;

        private SwarmManagerTestStuff TestStuff
        {
            get
            {
                // Finds and caches the scene's SwarmManagerTestStuff. It searches again whenever
                // the reference compares as null, which also holds for a destroyed Unity object.
                if (testStuff == null)
                    testStuff = FindObjectOfType<SwarmManagerTestStuff>();
                return testStuff;
            }
        }

        protected override string SceneName => "SwarmManagerTestScene";

        [UnityTest]
        public IEnumerator Spawn_And_Move_Swarm()
        {
            MockTestInfrastructure();
            yield return LoadScene();

            var swarmManager = context.GetBean<ISwarmManager>();
            swarmManager.SpawnEnemy("BaseEnemy", Vector3.zero, Quaternion.identity, 20, 0f);
            var testTrigger = FindObjectOfType<SwarmManagerTestTrigger>();
            // The test passes once 20 distinct Hittables have entered the target trigger.
            while (true)
            {
                if (testTrigger.EnteredEnemies.Count == 20)
                    break;
                yield return new WaitForSeconds(Time.deltaTime);
            }
        }

        [UnityTest]
        public IEnumerator Avoid_Collision_In_MobCircle()
        {
            MockTestInfrastructure();
            yield return LoadScene();

            var swarmManager = context.GetBean<ISwarmManager>();
            swarmManager.SpawnEnemy("BaseEnemy", Vector3.zero, Quaternion.identity, 20, 0f);
            var testTrigger = FindObjectOfType<SwarmManagerTestTrigger>();
            // Waits about one frame before collecting the spawned Hittables.
            yield return new WaitForSeconds(Time.deltaTime);
            
            var hittables = FindObjectsOfType<Hittable>();
            // The first Hittable found is pinned at the origin, and the other 19 are put back on a
            // ring of radius 4.5 every frame. For example, i = 10 gives angle 2π and position
            // (4.5, 0, 0). The slot for i = 0, at (-4.5, 0, 0), stays empty, which leaves one gap
            // in the ring.
            hittables[0].gameObject.transform.position = Vector3.zero;
            while (true)
            {
                const int hittablesCount = 20;
                for (var i = 1; i < hittablesCount; i++)
                {
                    var angle = i * 2 * Mathf.PI / hittablesCount + Mathf.PI;
                    var radius = 4.5f;
                    hittables[i].transform.position = new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * radius;
                }

                // The loop ends when the target trigger has recorded exactly one enemy.
                if (testTrigger.EnteredEnemies.Count == 1)
                    break;
                yield return new WaitForSeconds(Time.deltaTime);
            }
        }

        [UnityTest]
        public IEnumerator CancelAttack_Attack_Die()
        {
            MockTestInfrastructure();
            yield return LoadScene();

            var swarmManager = context.GetBean<ISwarmManager>();
            swarmManager.SpawnEnemy("BaseEnemy", Vector3.zero, Quaternion.identity, 1, 0f);
            var playerManager = context.GetBean<IPlayerManager>();
            var poolManager = context.GetBean<IPoolManager>();
            var testTrigger = FindObjectOfType<SwarmManagerTestTrigger>();
            while (true)
            {
                if (testTrigger.EnteredEnemies.Count != 0)
                    break;
                yield return new WaitForSeconds(Time.deltaTime);
            }

            // For five seconds, the first enemy to reach the trigger gets a zero-damage hit every
            // frame. It must stay within 1 unit of where it stood.
            const float testTime = 5f;
            var time = 0f;
            var targetPosition = testTrigger.EnteredEnemies[0].transform.position;
            while (time < testTime)
            {
                swarmManager.TransmitHit(testTrigger.EnteredEnemies[0], 0f, Vector3.zero);
                yield return new WaitForSeconds(Time.deltaTime);
                time += Time.deltaTime;
            }
            
            Assert.That(Vector3.Distance(targetPosition,  testTrigger.EnteredEnemies[0].transform.position),
                Is.LessThanOrEqualTo(1));
            // The mocked player manager must have had no HitPlayer call yet. Four seconds later it
            // must have had at least one.
            playerManager.Received(0).HitPlayer(Arg.Any<float>(), Arg.Any<Vector3>());
            
            yield return new WaitForSeconds(4f);
            
            playerManager.Received().HitPlayer(Arg.Any<float>(), Arg.Any<Vector3>());

            // KillAll sends a 1000-damage hit to every recorded enemy. Five seconds later the pool
            // mock must have had exactly one delayed return.
            testTrigger.KillAll();
            yield return new WaitForSeconds(5f);
            poolManager.Received(1).ReturnToPoolWithDelay(Arg.Any<GameObject>(), Arg.Any<float>());
        }
        
        [UnityTest]
        public IEnumerator Avoid_Not_Walkable_Sector()
        {
            MockTestInfrastructure();
            yield return LoadScene();
            
            var swarmManager = context.GetBean<ISwarmManager>();
            swarmManager.SpawnEnemy("BaseEnemy", Vector3.zero, Quaternion.identity, 20, 0f);
            swarmManager.AddDynamicObstacle(FindObjectOfType<SwarmManagerTestStuff>().dynamicObstacleTransform.position, 1f);
            var pathManager = FindObjectOfType<MockedPathManager>();
            // Set after spawning: from now on sector 1, at x = 10, is reported as not walkable.
            pathManager.EnableNotWalkableSector = true;
            
            var testTrigger = FindObjectOfType<SwarmManagerTestTrigger>();
            while (true)
            {
                if (testTrigger.EnteredEnemies.Count == 20)
                    break;
                yield return new WaitForSeconds(Time.deltaTime);
            }

            // Every enemy must reach the target without any sector trigger recording it.
            var sectorTriggers = FindObjectsOfType<SwarmManagerSectorTrigger>();
            foreach (var swarmManagerSectorTrigger in sectorTriggers)
            {
                Assert.That(swarmManagerSectorTrigger.EnteredEnemies.Count, Is.EqualTo(0));
            }
        }

        private void MockTestInfrastructure()
        {
            var remoteConfigManager = TestUtils.Mock<IRemoteConfigManager>();
            // Every remote config double value reads as 1.
            remoteConfigManager.GetDoubleValue(Arg.Any<RemoteConfigParameterName>()).ReturnsForAnyArgs(1d);
            getObjectsCount = 0;
            var poolManager = TestUtils.Mock<IPoolManager>();
            // Pool requests are answered by TestGetFromPool with the scene's pre-placed objects.
            poolManager.GetFromPool(Arg.Any<GameObject>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>())
                .Returns(TestGetFromPool);
            var scenarioManager = TestUtils.Mock<IScenarioManager>();
            // The target is looked up on each call, because the scene object exists only after the
            // scene has loaded.
            scenarioManager.GetEnemyTargetPosition()
                .Returns(info =>
                {
                    var testSceneStuff = FindObjectOfType<SwarmManagerTestStuff>();
                    return testSceneStuff.TargetTransform.position;
                });
        }

        private GameObject TestGetFromPool(CallInfo callInfo)
        {
            getObjectsCount++;
            // The n-th request activates and returns Enemies[n - 1]. A request past the array's
            // length throws IndexOutOfRangeException.
            var gameObject = TestStuff.Enemies[getObjectsCount - 1];
            gameObject.SetActive(true);

            return gameObject;
        }
    }
}
