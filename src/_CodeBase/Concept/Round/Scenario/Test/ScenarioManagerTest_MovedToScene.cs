/*
 * Play-mode integration tests for ScenarioManager that run one scenario per test and assert its
 * effects through NSubstitute mocks and context beans. Every test first yields PrepareForScenario
 * with a scenario index. That method loads the test scene and moves the chosen scenario's children
 * and wait tasks onto the live ScenarioManager. It then simulates the location scene loading and
 * the map building by invoking callbacks captured from the mocked managers. Test bodies then push
 * events through GetEventsProcessor(), sometimes waiting real seconds or frames, and check spawns,
 * camera modes, round status, rewards or the game view closing.
 */
using System;
using System.Collections;
using System.Reflection;
using NSubstitute;
using NUnit.Framework;
using NUnit.Framework.Internal;
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.RemoteConfig;
using Brarorix.Concept.Menu.Result;
using Brarorix.Concept.Round.Boss;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.Path;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario.Tasks;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.Scenario.Test
{
    public class ScenarioManagerTest : BaseLoadSceneForTest
    {
        /// <summary>
        /// Loaded additively on top of SceneName, then reported to the scenario code through the
        /// captured scene-event listener.
        /// </summary>
        private const string LocationSceneName = "ScenarioManagerTestLocation";

        private ILoadSceneManager loadSceneManager;

        /// <summary>
        /// Filled by PrepareForScenario on every run, so each test body sees the mocks and beans of
        /// its own scene load.
        /// </summary>
        private ISwarmManager swarmManager;
        private IPlayerManager playerManager;
        private ICameraManager cameraManager;
        private ScenarioManager scenarioManager;
        private IInfoStashManager infoStashManager;
        private IGameView gameView;
        private IBossManager bossManager;
        private IRemoteConfigManager remoteConfigManager;

        /// <summary>
        /// Name of the scene the base class loads when PrepareForScenario yields LoadScene().
        /// </summary>
        protected override string SceneName => "ScenarioManagerTestScene";


        /// <summary>
        /// Must be yielded to completion before a test touches any field. Mocks are configured
        /// before LoadScene(), beans are read after it, and the captured callbacks are invoked last
        /// so the scenario starts with everything in place.
        /// </summary>
        private IEnumerator PrepareForScenario(int scenarioIndex)
        {
            remoteConfigManager = TestUtils.Mock<IRemoteConfigManager>();
            playerManager = Substitute.For<IPlayerManager>();
            Mocks.Add(playerManager);

            // A baseline of 100 HP that the HP-based scenarios report changes against, for example
            // 70 and 90 in Scenario_WaitHP.
            playerManager.GetCurrentPlayerHP().Returns(100f);

            loadSceneManager = Substitute.For<ILoadSceneManager>();
            // Holds the listener the scenario code registers. If nothing calls AddListener with
            // EventContextType.Scene during LoadScene, this stays null and the Invoke further down
            // throws.
            Action<SceneEvent> sceneEvent = null;
            // Only AddListener calls with the Scene context are intercepted; info[1] is the second
            // argument, the callback.
            loadSceneManager
                .When(manager =>
                    manager.AddListener(Arg.Any<SceneEvent>(), Arg.Any<Action<SceneEvent>>(),
                        EventContextType.Scene))
                .Do(info => { sceneEvent = (Action<SceneEvent>) info[1]; });
            Mocks.Add(loadSceneManager);

            // Completion callbacks passed to the path manager. They are only stored here and run
            // by hand at the end, so map loading finishes synchronously and in a fixed order.
            Action loadMapAction = null;
            Action rebuildMapAction = null;
            var pathManager = TestUtils.Mock<IPathManager>();
            pathManager
                .When(manager => manager.LoadMapAsync(Arg.Any<string>(), Arg.Any<Action>()))
                .Do(info => { loadMapAction = (Action) info[1]; });

            pathManager
                .When(manager => manager.RebuildMapAsync(Arg.Any<Vector3>(), Arg.Any<Action>()))
                .Do(info => { rebuildMapAction = (Action) info[1]; });

            // Every long remote-config parameter resolves to 1, whatever its name.
            remoteConfigManager.GetLongValue(Arg.Any<RemoteConfigParameterName>()).Returns(1L);
            yield return LoadScene();

            // These come from the context the loaded scene built, not from mocks created here, so
            // Received checks on them depend on what that context registers.
            infoStashManager = context.GetBean<IInfoStashManager>();
            cameraManager = context.GetBean<ICameraManager>();
            swarmManager = context.GetBean<ISwarmManager>();
            gameView = context.GetBean<IGameView>();

            // Scenarios is indexed directly; the tests use indices 0 through 17, and an index past
            // its end throws.
            var scenario = UnityEngine.Object.FindObjectOfType<ScenarioManagerTestStuff>().Scenarios[scenarioIndex];
            scenarioManager = UnityEngine.Object.FindObjectOfType<ScenarioManager>();
            scenarioManager.gameObject.SetActive(true);

            // The count is read once because each SetParent removes a child from scenario.
            // GetChild(0) then always returns the next one: with three children, the old index 1
            // becomes 0 after the first move. Using GetChild(i) would skip children and run out of
            // range.
            var childCount = scenario.childCount;
            for (var i = 0; i < childCount; i++)
            {
                var child = scenario.GetChild(0);
                child.SetParent(scenarioManager.transform);
            }

            // Components cannot be moved between GameObjects, so each wait task on the scenario
            // root is recreated on the ScenarioManager object with the same concrete type and its
            // state copied over.
            var globalTasks = scenario.GetComponents<BaseWaitTask>();
            foreach (var task in globalTasks)
            {
                var newTask = (BaseWaitTask) scenarioManager.gameObject.AddComponent(task.GetType());
                CopyWaitTask(newTask, task);
            }

            // The location scene is requested additively, and its handle is passed in a
            // LoadSceneEvent to the captured listener. This imitates what the load-scene manager
            // would report.
            SceneManager.LoadScene(LocationSceneName, LoadSceneMode.Additive);
            var scene = SceneManager.GetSceneByName(LocationSceneName);
            sceneEvent.Invoke(new LoadSceneEvent()
            {
                Mode = LoadSceneMode.Additive,
                Scene = scene
            });

            // Map load completes before the rebuild; both throw if the path manager never received
            // the matching call.
            loadMapAction();
            rebuildMapAction();
        }

        /// <summary>
        /// Shallow copy by reflection: reference-typed values end up shared between copy and
        /// original. DeclaredOnly restricts it to members declared on the concrete task type, so
        /// inherited members are not matched and GoodWaitCondition is assigned explicitly at the
        /// end.
        /// </summary>
        private void CopyWaitTask(BaseWaitTask copy, BaseWaitTask original)
        {
            var type = copy.GetType();
            var flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            var properties = type.GetProperties(flags);
            foreach (var property in properties)
            {
                // Read-only properties are skipped. Auto-property backing fields are still picked
                // up by the field loop below.
                if (property.CanWrite)
                {
                    property.SetValue(copy, property.GetValue(original, null), null);
                }
            }

            var fields = type.GetFields(flags);
            foreach (var field in fields)
            {
                field.SetValue(copy, field.GetValue(original));
            }

            copy.GoodWaitCondition = original.GoodWaitCondition;
        }

        /// <summary>
        /// Scenario 0 spawns a wave of 10 with a zero delay. Ten kills trigger a wave of 5, and a
        /// Win status follows after a 1.1 s wait even though the second wave is never killed.
        /// </summary>
        [UnityTest]
        public IEnumerator Scenario_Spawn_And_WaitKillEnemies()
        {
            yield return PrepareForScenario(0);
            // Received(1) pins both the call count and the exact amount 10 and delay 0f; the other
            // arguments are ignored.
            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 10,
                Arg.Any<string>(), 0f);

            for (var i = 0; i < 10; i++)
            {
                scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            }

            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 5,
                Arg.Any<string>(), 0f);
            yield return new WaitForSeconds(1.1f);

            infoStashManager.Received().SetRoundStatus(RoundStatus.Win);
        }

        [UnityTest]
        public IEnumerator Scenario_Move_And_WaitMove()
        {
            // Scenario 1 must start a player route during setup; reaching the final point is
            // expected to close the game view exactly once.
            yield return PrepareForScenario(1);

            playerManager.Received().MoveOnRoute(Arg.Any<Transform[]>());

            scenarioManager.GetEventsProcessor().PlayerReachedFinalRoutePoint();

            gameView.Received(1).Close();
        }

        [UnityTest]
        public IEnumerator Scenario_WaitHP()
        {
            // HP drops to 70 and then rises to 90 before the ten kills; the check is that the view
            // closes once after this sequence.
            yield return PrepareForScenario(2);

            scenarioManager.GetEventsProcessor().PlayerHPChanged(70f);
            scenarioManager.GetEventsProcessor().PlayerHPChanged(90f);

            for (var i = 0; i < 10; i++)
            {
                scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            }

            gameView.Received(1).Close();
        }

        [UnityTest]
        public IEnumerator Scenario_WaitGlobalPlayerDie()
        {
            // Thirty kills end the first wave and release a single-enemy spawn, after which the
            // player's death closes the view.
            yield return PrepareForScenario(3);

            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 30,
                Arg.Any<string>(), 0f);

            for (var i = 0; i < 30; i++)
            {
                scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            }

            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 1,
                Arg.Any<string>(), 0f);

            scenarioManager.GetEventsProcessor().PlayerDie();

            gameView.Received(1).Close();
        }

        /// <summary>
        /// Scenarios 4 and 5 share the same 11-kill wave and route start. This one finishes by
        /// reaching the route end and expects Win, while Condition2 finishes by player death and
        /// expects the view to close.
        /// </summary>
        [UnityTest]
        public IEnumerator Scenario_WaitGlobalScearioEnd_Or_PlayerDie_Condition1()
        {
            yield return PrepareForScenario(4);

            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 11,
                Arg.Any<string>(), 0f);

            for (var i = 0; i < 11; i++)
            {
                scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            }

            playerManager.Received().MoveOnRoute(Arg.Any<Transform[]>());
            scenarioManager.GetEventsProcessor().PlayerReachedFinalRoutePoint();

            infoStashManager.Received().SetRoundStatus(RoundStatus.Win);
        }

        [UnityTest]
        public IEnumerator Scenario_WaitGlobalScearioEnd_Or_PlayerDie_Condition2()
        {
            yield return PrepareForScenario(5);

            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 11,
                Arg.Any<string>(), 0f);

            for (var i = 0; i < 11; i++)
            {
                scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            }

            playerManager.Received().MoveOnRoute(Arg.Any<Transform[]>());
            scenarioManager.GetEventsProcessor().PlayerDie();

            gameView.Received(1).Close();
        }

        [UnityTest]
        public IEnumerator Scenario_GlobalWait_And_Win()
        {
            // Scenarios 6 and 7 both finish after a wait of under 1.1 s; one is checked through
            // the Win status, the other through the view closing.
            yield return PrepareForScenario(6);

            yield return new WaitForSeconds(1.1f);

            infoStashManager.Received().SetRoundStatus(RoundStatus.Win);
        }

        [UnityTest]
        public IEnumerator Scenario_GlobalWait_And_Lose()
        {
            yield return PrepareForScenario(7);

            yield return new WaitForSeconds(1.1f);

            gameView.Received(1).Close();
        }

        /// <summary>
        /// Scenario 8 alternates waves of 1, 2 and 3 enemies with HP reports of 95, 85 and 80. Each
        /// HP report follows the spawn check of its wave, and the view closes after the last
        /// report.
        /// </summary>
        [UnityTest]
        public IEnumerator Scenario_SpawnEnemies_And_LoseHP()
        {
            yield return PrepareForScenario(8);

            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 1,
                Arg.Any<string>(), 0f);
            scenarioManager.GetEventsProcessor().PlayerHPChanged(95);

            for (var i = 0; i < 1; i++)
            {
                scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            }

            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 2,
                Arg.Any<string>(), 0f);
            scenarioManager.GetEventsProcessor().PlayerHPChanged(85);

            for (var i = 0; i < 2; i++)
            {
                scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            }

            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 3,
                Arg.Any<string>(), 0f);
            scenarioManager.GetEventsProcessor().PlayerHPChanged(80);

            gameView.Received(1).Close();
        }

        [UnityTest]
        public IEnumerator Scenario_Wait_Kill_Enemy_Type()
        {
            // Kills reported with an empty enemy name must not complete scenario 11; only five
            // kills named TestEnemy lead to Win.
            yield return PrepareForScenario(11);

            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 5,
                Arg.Any<string>(), 0f);

            for (var i = 0; i < 5; i++)
            {
                scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            }

            infoStashManager.DidNotReceive().SetRoundStatus(RoundStatus.Win);

            for (var i = 0; i < 5; i++)
            {
                scenarioManager.GetEventsProcessor().EnemyKilled("TestEnemy");
            }

            infoStashManager.Received().SetRoundStatus(RoundStatus.Win);
        }

        [UnityTest]
        public IEnumerator Scenario_Wait_Headshot_Enemy_Type()
        {
            // The same check as the kill-type test, but counting headshots: untyped headshots do
            // not count, five TestEnemy headshots do.
            yield return PrepareForScenario(12);

            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 5,
                Arg.Any<string>(), 0f);

            for (var i = 0; i < 5; i++)
            {
                scenarioManager.GetEventsProcessor().HeadshotPerformed(string.Empty);
            }

            infoStashManager.DidNotReceive().SetRoundStatus(RoundStatus.Win);

            for (var i = 0; i < 5; i++)
            {
                scenarioManager.GetEventsProcessor().HeadshotPerformed("TestEnemy");
            }

            infoStashManager.Received().SetRoundStatus(RoundStatus.Win);
        }

        [UnityTest]
        public IEnumerator Scenario_Wait_Headshot()
        {
            // Here five untyped headshots are enough for Win, unlike the typed variant above.
            yield return PrepareForScenario(13);

            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 5,
                Arg.Any<string>(), 0f);

            for (var i = 0; i < 5; i++)
            {
                scenarioManager.GetEventsProcessor().HeadshotPerformed(string.Empty);
            }

            infoStashManager.Received().SetRoundStatus(RoundStatus.Win);
        }

        [UnityTest]
        public IEnumerator Scenario_MissionRewards()
        {
            yield return PrepareForScenario(14);
            // The handler is registered after setup, so its assertions run inside the
            // SetRewardForRound call made when the scenario finishes. Five quick kills and one
            // headshot are expected to give 1 headshot point, 5 kill points and a multikill count
            // of 5.
            infoStashManager.When(manager => manager.SetRewardForRound(Arg.Any<MissionReward>())).Do(info =>
            {
                Assert.AreEqual(((MissionReward) info[0]).HeadShotsPoints, 1);
                Assert.AreEqual(((MissionReward) info[0]).KillPoints, 5);
                Assert.AreEqual(((MissionReward) info[0]).MultikillCount, 5);
            });

            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            scenarioManager.GetEventsProcessor().HeadshotPerformed(string.Empty);

            infoStashManager.Received().SetRoundStatus(RoundStatus.Win);
        }

        [UnityTest]
        public IEnumerator Scenario_MissionRewards_Fail_Multikill()
        {
            yield return PrepareForScenario(14);
            infoStashManager.When(manager => manager.SetRewardForRound(Arg.Any<MissionReward>())).Do(info =>
            {
                Assert.AreEqual(((MissionReward) info[0]).HeadShotsPoints, 1);
                Assert.AreEqual(((MissionReward) info[0]).KillPoints, 5);
                Assert.AreEqual(((MissionReward) info[0]).MultikillCount, 3);
            });

            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            // The 3.5 s pause splits the kills into a streak of 2 and a streak of 3. Kill points
            // stay at 5, but the expected multikill count drops to 3.
            yield return new WaitForSeconds(3.5f);
            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            scenarioManager.GetEventsProcessor().HeadshotPerformed(string.Empty);

            infoStashManager.Received().SetRoundStatus(RoundStatus.Win);
        }

        [UnityTest]
        public IEnumerator Scenario_WriteMessageActionTask()
        {
            // Created before PrepareForScenario, so the mock already exists when the scenario's
            // message task runs during setup.
            var gameUIController = TestUtils.Mock<IGameUIController>();
            yield return PrepareForScenario(15);

            gameUIController.Received(1).ShowMessage("Hey!", 1f);
        }

        [UnityTest]
        public IEnumerator Scenario_SwapCamera_And_Wait()
        {
            yield return PrepareForScenario(9);

            // Mode "1" is set during setup and mode "2" only after about a second, so both
            // Received(1) checks also verify the order and timing of the camera tasks.
            cameraManager.Received(1).SetMode("1");

            yield return new WaitForSeconds(1.1f);

            cameraManager.Received(1).SetMode("2");

            yield return new WaitForSeconds(1.1f);

            gameView.Received(1).Close();
        }

        [UnityTest]
        public IEnumerator Scenario_Spawn_DoAction_Move_Die_Boss()
        {
            // The boss handlers are attached before PrepareForScenario because the spawn and
            // action calls may come during setup or in the frames right after. The flags only
            // record that a call happened.
            bossManager = TestUtils.Mock<IBossManager>();

            var bossSpawned = false;
            var bossMoved = false;
            var actionCount = 0;

            bossManager.When(manager => manager.SpawnBoss(Arg.Any<BaseBoss>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>()))
                .Do(info =>
                {
                    bossSpawned = true;
                });

            bossManager.When(manager => manager.StartActionByID(Arg.Any<int>(), Arg.Any<int>())).Do(info =>
            {
                // Keeps the second argument of the most recent StartActionByID call; the test
                // expects 2.
                actionCount = (int) info[1];
            });

            bossManager.When(manager => manager.MoveOnRoute(Arg.Any<Transform[]>())).Do(info =>
            {
                bossMoved = true;
            });

            yield return PrepareForScenario(10);

            // Two end-of-frame waits between checks give the scenario's frame-based steps time to
            // advance before each assertion.
            yield return TestUtils.WaitForEndFrames(2);

            Assert.That(bossSpawned, Is.EqualTo(true));

            yield return TestUtils.WaitForEndFrames(2);

            Assert.That(actionCount, Is.EqualTo(2));

            scenarioManager.GetEventsProcessor().BossFinishActions();

            yield return TestUtils.WaitForEndFrames(2);

            Assert.That(bossMoved, Is.EqualTo(true));

            // Route end and boss death are both reported before the view is expected to close.
            scenarioManager.GetEventsProcessor().BossReachedFinalRoutePoint();
            scenarioManager.GetEventsProcessor().BossDie();

            gameView.Received(1).Close();
        }

        [UnityTest]
        public IEnumerator KillWaitTask_Timeout()
        {
            // Scenario 16 must reach Win on its own within 0.5 s, with no kills reported, and
            // exactly once.
            yield return PrepareForScenario(16);

            yield return new WaitForSeconds(0.5f);

            infoStashManager.Received(1).SetRoundStatus(RoundStatus.Win);
        }

        [UnityTest]
        public IEnumerator Set_GameObject_Active()
        {
            yield return PrepareForScenario(17);

            // GameObject.Find only returns active objects, so the object must be active right
            // after setup. The first kill deactivates it and the second reactivates it.
            var obj = GameObject.Find("ObjectForTest");
            Assert.IsTrue(obj.activeInHierarchy);

            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);

            Assert.IsFalse(obj.activeInHierarchy);

            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            
            Assert.IsTrue(obj.activeInHierarchy);
        }

        /// <summary>
        /// Runs after every test so that a time scale changed by a scenario does not stretch or
        /// shrink the WaitForSeconds calls in the next test, since they use scaled time.
        /// </summary>
        [TearDown]
        public void ResetTimeScale()
        {
            Time.timeScale = 1f;
        }
    }
}
