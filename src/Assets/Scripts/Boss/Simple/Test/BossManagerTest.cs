/*
 * Play-mode tests that load a boss test scene, spawn a boss through IBossManager and check four
 * things: route movement, counted melee attacks, the reaction to the player losing, and death from
 * heavy damage. A pool mock hands back the very objects it is given, so nothing is cloned. Time
 * runs ten times faster in the long-running tests, and TearDown resets it.
 */
using System;
using System.Collections;
using System.Linq;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Round.Boss;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Player.Test;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NSubstitute.Core;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.Boss.Test
{
    public class BossManagerTest : BaseLoadSceneForTest
    {
        /// <summary>
        /// Each read builds a new mock. Taking a boss from the pool returns that same boss. Taking
        /// a GameObject moves that same object to the requested position and rotation instead of
        /// cloning it. A non-GameObject argument yields null.
        /// </summary>
        private IPoolManager mokedPoolManager
        {
            get
            {
                var manager = TestUtils.Mock<IPoolManager>();
                ((object) manager.GetFromPool(Arg.Any<BaseBoss>())).Returns(info => info[0]);
                manager.GetFromPool(Arg.Any<GameObject>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>()).Returns(
                    info =>
                    {
                        var objectFromPool = info[0] as GameObject;
                        if (objectFromPool == null)
                            return null;

                        objectFromPool.transform.position = (Vector3) info[1];
                        objectFromPool.transform.rotation = (Quaternion) info[2];
                        return objectFromPool;
                    });

                return manager;
            }
        }

        protected override string SceneName => "BossTestScene";

        [UnityTest, Timeout(30000)]
        public IEnumerator BossManager_MoveTest()
        {
            // The mock is created before the scene loads.
            var poolManager = mokedPoolManager;

            yield return LoadScene();

            var testStuff = UnityEngine.Object.FindObjectOfType<BossManagerTestStuff>();

            var bossManager = context.GetBean<IBossManager>();

            var testTriggers = new System.Collections.Generic.List<TestTrigger>();
            // Running ten times faster lets the route finish well inside the 30 second timeout.
            Time.timeScale = 10;

            // Only route points that carry a TestTrigger are watched.
            foreach (var point in testStuff.Rout)
            {
                var testTrigger = point.GetComponent<TestTrigger>();
                if (testTrigger)
                    testTriggers.Add(testTrigger);
            }

            bossManager.SpawnBoss(testStuff.Boss, testStuff.SpawnPoint.position, testStuff.SpawnPoint.rotation);

            bossManager.MoveOnRoute(testStuff.Rout);

            // Polls once per frame until every trigger reports it was reached; if that never
            // happens, the timeout fails the test.
            while (true)
            {
                yield return new WaitForEndOfFrame();
                if (testTriggers.All(point => point.TriggerChecked))
                    break;
            }

            Time.timeScale = 1;

            yield return null;
        }

        [UnityTest, Timeout(20000)]
        public IEnumerator BossManager_DoActionTest_SimpleBoss_MeleeAttack()
        {
            var poolManager = mokedPoolManager;

            var playerManager = TestUtils.Mock<IPlayerManager>();

            yield return LoadScene();

            var testStuff = UnityEngine.Object.FindObjectOfType<BossManagerTestStuff>();

            var bossManager = context.GetBean<IBossManager>();
            var actionCount = 2;

            Time.timeScale = 10;

            // Each HitPlayer call on the mock lowers the local counter, so the counter tracks
            // landed melee hits.
            playerManager.When(manager => manager.HitPlayer(Arg.Any<float>(),
                Arg.Any<Vector3>())).Do(info => actionCount--);

            // The stubbed player position is the value read before the boss is spawned.
            playerManager.GetCurrentPlayerPosition().Returns(bossManager.GetBossPosition());

            bossManager.SpawnBoss(testStuff.Boss, testStuff.SpawnPoint.position,
                testStuff.SpawnPoint.rotation);

            // Two hits are requested as a counted action, matching the counter's starting value.
            bossManager.StartActionByID((int)SimpleBossActionTypes.MeleeAttak, actionCount);

            while (true)
            {
                yield return new WaitForEndOfFrame();
                if (actionCount <= 0)
                    break;
            }

            // Passes when actionCount is at most zero, since the expected value is given first.
            Assert.GreaterOrEqual(0, actionCount);

            actionCount = 10;
            // Called without a count; the test then waits for ten more hits.
            bossManager.StartActionByID((int)SimpleBossActionTypes.MeleeAttak);

            while (true)
            {
                yield return new WaitForEndOfFrame();
                if (actionCount <= 0)
                    break;
            }

            Assert.GreaterOrEqual(0, actionCount);
            
            Time.timeScale = 1;
            yield return null;
        }

        [UnityTest]
        public IEnumerator BossManager_PlayerDieTest_SimpleBoss()
        {
            var poolManager = mokedPoolManager;

            yield return LoadScene();

            var testStuff = UnityEngine.Object.FindObjectOfType<BossManagerTestStuff>();
            var bossManager = context.GetBean<IBossManager>();
            

            bossManager.SpawnBoss(testStuff.Boss, testStuff.SpawnPoint.position, testStuff.SpawnPoint.rotation);
            bossManager.PlayerLose();

            var simplBossAnimator = testStuff.SimpleBossModel.GetComponent<Animator>();

            yield return new WaitForSeconds(0.5f);
            // After half a second, the current clip on layer 0 of the scene model is expected to
            // be the idle clip.
            Assert.That(simplBossAnimator.GetCurrentAnimatorClipInfo(0)[0].clip.name, Is.EqualTo("idle(looped)"));
        }

        [UnityTest]
        public IEnumerator BossManager_BossDieTest_SimpleBoss()
        {
            var poolManager = mokedPoolManager;

            yield return LoadScene();

            var testStuff = UnityEngine.Object.FindObjectOfType<BossManagerTestStuff>();
            var bossManager = context.GetBean<IBossManager>();

            bossManager.SpawnBoss(testStuff.Boss, testStuff.SpawnPoint.position, testStuff.SpawnPoint.rotation);
            // The assertion below expects 100000 damage to put the model into its death clip
            // within half a second.
            bossManager.TransmitHit(testStuff.SimpleBossModel.GetComponent<BossHittable>(), 100000, Vector3.zero);

            var simplBossAnimator = testStuff.SimpleBossModel.GetComponent<Animator>();

            yield return new WaitForSeconds(0.5f);
            Assert.That(simplBossAnimator.GetCurrentAnimatorClipInfo(0)[0].clip.name, Is.EqualTo("death1"));

        }

        /// <summary>
        /// Resets the time scale even when a test fails before reaching its own reset line.
        /// </summary>
        [TearDown]
        public void ResetTimeScale()
        {
            Time.timeScale = 1;
        }
    }
}
