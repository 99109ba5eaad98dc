/*
 * Runs a round as a sequence of task steps. PostResolved builds the gameplay events processor,
 * chooses the round's weapons and starts loading the location scene and its path map. Scene load
 * and direction-map build are both awaited, and whichever arrives second runs FinalInit. FinalInit
 * turns child transforms into steps, starts the tasks on this object as global tasks and enters
 * the first step. Each finished wait task reports to WaitTaskFinished, which either advances the
 * step, wins or loses. Win or Lose then stores the reward in the info stash and loads the menu
 * scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.Loading;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.RemoteConfig;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.Result;
using Brarorix.Concept.Round.AvaliableArea;
using Brarorix.Concept.Round.Boss;
using Brarorix.Concept.Round.Environment;
using Brarorix.Concept.Round.GameStatus;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.Path;
using Brarorix.Concept.Round.Pedestrians;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario.Tasks;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Concept.Round.Scenario
{
    /// <summary>
    /// The attribute names IPathManager and IWeaponManager, the two injected services that
    /// PostResolved uses right away through InitLocationScene and InitWeapons.
    /// </summary>
    [PostResolveDependency(typeof(IPathManager), typeof(IWeaponManager))]
    public class ScenarioManager : MonoBehaviour, IScenarioManager, IPostResolved, IBean
    {
        /// <summary>
        /// Point values per event used in both reward builds, e.g. 10 kills, 3 headshots and 2
        /// multikills give 10, 3 and 4 points.
        /// </summary>
        private const int killPrice = 1;
        private const int headShotPrice = 1;
        private const int multiKillPrice = 2;
        private const float LoseAnimationLength = 2f;

        [SerializeField]
        [SelectiveString("SceneNames")]
        private string menuSceneName;

        [SerializeField]
        [SelectiveString("SceneNames")]
        private string locationSceneName;

        [SerializeField]
        private Transform playerStartTransform;

        [SerializeField]
        private Transform startSwarmTarget;

        [Inject]
        private ILoadSceneManager sceneManager;
        [Inject]
        private IPlayerManager playerManager;
        [Inject]
        private IGoodsManager goodsManager;
        [Inject]
        private InjectroContext context;
        [Inject]
        private IPathManager pathManager;
        [Inject]
        private IWeaponManager weaponManager;
        [Inject]
        private ISwarmManager swarmManager;
        [Inject]
        private IBossManager bossManager;
        [Inject]
        private ILoadingView loadingView;
        [Inject]
        private IGameView gameUIVIew;
        [Inject]
        private IInfoStashManager infoStashManager;
        [Inject]
        private IGameStatusManager gameStatusManager;
        [Inject] 
        private ISoundManager soundManager;
        [Inject] 
        private IEnvironmentManager environmentManager;
        [Inject] 
        private IPedestrianManager pedestrianManager;

        /// <summary>
        /// Starts at -1 so the first InitNextStep call moves to step 0.
        /// </summary>
        private int currentScenarioIndex = -1;

        private GameplayEventsProcessor eventsProcessor;
        /// <summary>
        /// Direct children of this object in hierarchy order; each child is one step whose
        /// components are its tasks.
        /// </summary>
        private Transform[] scenarioSteps;
        /// <summary>
        /// Tasks on this object itself; they stay live across all steps, and a good finish by one
        /// of them wins the round.
        /// </summary>
        private readonly List<IBaseTask> globalWaitTasks = new List<IBaseTask>();
        /// <summary>
        /// Wait tasks of the current step only; the first of them to finish disables the rest and
        /// decides what happens next.
        /// </summary>
        private readonly List<IBaseTask> currentWaitTasks = new List<IBaseTask>();
        /// <summary>
        /// Reused buffer that GetComponents fills for each step, cleared before each use.
        /// </summary>
        private readonly List<IBaseTask> tasksCache = new List<IBaseTask>();
        private WeaponConfig[] currentWeapons;
        /// <summary>
        /// Set once Lose starts; afterwards both Win and any further Lose return at once.
        /// </summary>
        private bool isLosing;
        private OverridedWeaponInfo[] overridedWeaponsInfo;
        /// <summary>
        /// FinalInit proceeds only when this flag and directionMapLoaded are both true.
        /// </summary>
        private bool locationLoaded;
        private bool directionMapLoaded;
        /// <summary>
        /// When true, the round waits for the first direction-map rebuild to finish; when false, it
        /// starts the rebuild and goes on at once.
        /// </summary>
        [SerializeField] 
        private bool isWaitFirstGenerateDirectionMap = true;
        /// <summary>
        /// Handle returned when the background music starts, needed to stop that track on Win or
        /// Lose.
        /// </summary>
        private int backgoundSoundId;

        /// <summary>
        /// The events processor is created before loading starts, and weapons are set up here,
        /// before any scenario task runs.
        /// </summary>
        public void PostResolved()
        {
            eventsProcessor = new GameplayEventsProcessor(context);
            InitLocationScene();
            InitWeapons();
        }

        /// <summary>
        /// Finds which list the task belongs to, disables and clears that whole list, then branches
        /// on the task's GoodWaitCondition. Throws if the task is in neither list.
        /// </summary>
        public void WaitTaskFinished(BaseWaitTask waitTask)
        {
            // Global tasks are checked first; a task not found there is looked for in the current
            // step's list.
            bool isGlobalTask = globalWaitTasks.Contains(waitTask);

            List<IBaseTask> currentList = isGlobalTask ? globalWaitTasks : currentWaitTasks;
            if (!currentList.Contains(waitTask))
            {
                throw new Exception("Not found wait task in list!");
            }

            // Disabling every task in the list clears their IsWorking flags, so tasks still
            // waiting in the same list cannot report later.
            for (int i = 0; i < currentList.Count; i++)
            {
                IBaseTask task = currentList[i];
                task.DisableTask();
            }

            currentList.Clear();

            // Good outcome: a global task wins the round, a step task moves to the next step. Bad
            // outcome: the round is lost either way.
            if (waitTask.GoodWaitCondition)
            {
                if (isGlobalTask)
                {
                    Win();
                }
                else
                {
                    InitNextStep();
                }
            }
            else
            {
                Lose();
            }
        }

        public IGameplayEvents GetEventsProcessor()
        {
            return eventsProcessor;
        }

        public Transform GetPlayerStartTransform()
        {
            return playerStartTransform;
        }

        public Vector3 GetEnemyTargetPosition()
        {
            return playerManager.GetCurrentPlayerPosition();
        }

        public WeaponConfig[] GetActualWeapons()
        {
            return currentWeapons;
        }

        /// <summary>
        /// Appends global tasks and then the current step's tasks without clearing listToFill
        /// first.
        /// </summary>
        public void GetCurrentWaitTasks(ref List<IBaseTask> listToFill)
        {
            listToFill.AddRange(globalWaitTasks);
            listToFill.AddRange(currentWaitTasks);
        }

        /// <summary>
        /// Searches inactive children too, because InitScenario deactivates every step. Returns
        /// distinct mob names in order of first appearance.
        /// </summary>
        public List<string> GetScenarioEnemies()
        {
            List<string> enemyNames = new List<string>();
            foreach (var spawnEnemiesTask in GetComponentsInChildren<SpawnEnemiesActionTask>(true))
            {
                if (!enemyNames.Contains(spawnEnemiesTask.MobName))
                {
                    enemyNames.Add(spawnEnemiesTask.MobName);
                }
            }

            return enemyNames;
        }

        /// <summary>
        /// Ignored once a loss is under way. Otherwise stops the music, plays the level-end sound,
        /// records the win and its reward and loads the menu scene.
        /// </summary>
        public void Win()
        {
            if (isLosing)
            {
                return;
            }
            soundManager.Stop(backgoundSoundId);
            soundManager.Play("Event/LevelEnd");
            MissionReward roundReward = new MissionReward(
                missionPoints: 0,
                killPoints: gameStatusManager.GetKillCount() * killPrice,
                headShotsPoints: gameStatusManager.GetHeadshotCount() * headShotPrice,
                multiKillPoints: eventsProcessor.GetMultikillCount() * multiKillPrice,
                killCount: gameStatusManager.GetKillCount(),
                headShotsCount: gameStatusManager.GetHeadshotCount(),
                multikillCount: eventsProcessor.GetMultikillCount(),
                collectedMoneyCount: gameStatusManager.GetCollectedMoneyCount()
            );
            infoStashManager.SetRoundStatus(RoundStatus.Win);
            infoStashManager.SetRewardForRound(roundReward);
            // Single mode replaces all loaded scenes with the menu, including the additively
            // loaded location.
            sceneManager.LoadSceneAsync(menuSceneName, LoadSceneMode.Single);
        }

        /// <summary>
        /// Stops the music and closes the game UI. The reward and menu load are deferred until the
        /// lose animation ends. isLosing is set straight after the coroutine starts, so later Win
        /// or Lose calls are ignored.
        /// </summary>
        public void Lose()
        {
            if (isLosing)
            {
                return;
            }
            soundManager.Stop(backgoundSoundId);
            Action actionAfterAnimation = () =>
            {
                MissionReward roundReward = new MissionReward(
                    missionPoints: 0,
                    killPoints: gameStatusManager.GetKillCount() * killPrice,
                    headShotsPoints: gameStatusManager.GetHeadshotCount() * headShotPrice,
                    multiKillPoints: eventsProcessor.GetMultikillCount() * multiKillPrice,
                    killCount: gameStatusManager.GetKillCount(),
                    headShotsCount: gameStatusManager.GetHeadshotCount(),
                    multikillCount: eventsProcessor.GetMultikillCount(),
                    collectedMoneyCount: gameStatusManager.GetCollectedMoneyCount()
                );
                infoStashManager.SetRoundStatus(RoundStatus.Lose);
                infoStashManager.SetRewardForRound(roundReward);
                sceneManager.LoadSceneAsync(menuSceneName, LoadSceneMode.Single);
            };

            gameUIVIew.Close();
            StartCoroutine(LoseAnimation(actionAfterAnimation));
            isLosing = true;
        }

        /// <summary>
        /// Plays the round at half speed, then restores normal speed and tells the swarm and boss
        /// the player lost. One more second later it runs the deferred result action.
        /// </summary>
        private IEnumerator LoseAnimation(Action actionAfterAnimation)
        {
            Time.timeScale = 0.5f;
            // WaitForSeconds counts scaled time, so at timeScale 0.5 this one second lasts about
            // two real seconds.
            yield return new WaitForSeconds(1f);
            Time.timeScale = 1f;
            swarmManager.PlayerLose();
            bossManager.PlayerLose();
            yield return new WaitForSeconds(1f);
            actionAfterAnimation();
        }

        /// <summary>
        /// Starts the additive location load and subscribes to scene-load events. It then loads the
        /// path map for the same scene name and, once that is loaded, rebuilds the direction map
        /// toward the swarm target.
        /// </summary>
        private void InitLocationScene()
        {
            sceneManager.LoadSceneAsync(locationSceneName, LoadSceneMode.Additive, true);
            sceneManager.AddListener(new LoadSceneEvent(), InitAfterLoadScene, EventContextType.Scene);
            // Without a dedicated start swarm target, the player's start position is used.
            Vector3 swarmTarget = startSwarmTarget == null ? playerStartTransform.position : startSwarmTarget.position;
            pathManager.LoadMapAsync(locationSceneName, () =>
            {
                if (isWaitFirstGenerateDirectionMap)
                {
                    pathManager.RebuildMapAsync(swarmTarget, InitAfterLoadMap);
                }
                else
                {
                    pathManager.RebuildMapAsync(swarmTarget, null);
                    InitAfterLoadMap();
                }
            });
        }

        /// <summary>
        /// Scene-load events for other scenes are ignored; only the location scene sets its flag.
        /// </summary>
        private void InitAfterLoadScene(SceneEvent sceneEvent)
        {
            if (sceneEvent.Scene.name != locationSceneName)
            {
                return;
            }

            locationLoaded = true;
            FinalInit();
        }
        
        private void InitAfterLoadMap()
        {
            directionMapLoaded = true;
            FinalInit();
        }
        
        /// <summary>
        /// Returns until both the location scene and the direction map are ready. Steps are
        /// gathered and hidden before global tasks start, and global tasks start before the first
        /// step.
        /// </summary>
        private void FinalInit()
        {
            if (!locationLoaded || !directionMapLoaded)
            {
                return;
            }
            
            InitScenario();
            InitGlobalTasks();
            InitNextStep();
            
            loadingView.Close();
            gameUIVIew.Open();
            gameUIVIew.SetMissionText(infoStashManager.GetRoundTask());
            backgoundSoundId = soundManager.Play("Music/Backgound");
            environmentManager.InitEnvironmentObjects();
            pedestrianManager.Init();
        }

        /// <summary>
        /// Each step is deactivated here; a step's object becomes active again only when its tasks'
        /// InitTask runs.
        /// </summary>
        private void InitScenario()
        {
            int scenarioStepsCount = transform.childCount;
            scenarioSteps = new Transform[scenarioStepsCount];
            for (int i = 0; i < scenarioStepsCount; i++)
            {
                scenarioSteps[i] = transform.GetChild(i);
                scenarioSteps[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Every IBaseTask component on this object becomes global. Each is initialised before it
        /// is added to the list.
        /// </summary>
        private void InitGlobalTasks()
        {
            IBaseTask[] baseWaitTasks = GetComponents<IBaseTask>();
            foreach (var task in baseWaitTasks)
            {
                task.InitTask(context);
                globalWaitTasks.Add(task);
            }
        }

        /// <summary>
        /// Moves the index forward and starts every task on that step. Past the last step, it
        /// signals ScenarioEnd on the events processor instead.
        /// </summary>
        private void InitNextStep()
        {
            currentScenarioIndex++;
            if (currentScenarioIndex >= scenarioSteps.Length)
            {
                eventsProcessor.ScenarioEnd();
                return;
            }

            tasksCache.Clear();
            scenarioSteps[currentScenarioIndex].GetComponents(tasksCache);
            bool allInitedtasksIsInstant = true;
            for (int i = 0; i < tasksCache.Count; i++)
            {
                IBaseTask task = tasksCache[i];
                // Wait tasks are added to the list before InitTask, so a task that finishes during
                // its own init is already in currentWaitTasks.
                if (!task.IsInstantTask())
                {
                    currentWaitTasks.Add(task);
                    allInitedtasksIsInstant = false;
                }

                task.InitTask(context);
            }

            // A step with only action tasks, or with no tasks, chains straight on. Example: steps
            // [spawn, move] then [kill wait] run both action tasks and stop at the kill wait.
            if (allInitedtasksIsInstant)
            {
                InitNextStep();
            }
        }

        /// <summary>
        /// Without override info, the round uses the equipped weapons. With override info, each
        /// override's ID and upgrades are resolved through the weapon manager.
        /// </summary>
        private void InitWeapons()
        {
            overridedWeaponsInfo = infoStashManager.GetOverridedWeaponsInfo();
            if (overridedWeaponsInfo == null || overridedWeaponsInfo.Length == 0)
            {//No overrided weapons
                var equippedWeapons = goodsManager.GetEquippedWeapons();
                currentWeapons = new WeaponConfig[equippedWeapons.Length];
                for (int i = 0; i < equippedWeapons.Length; i++)
                {
                    WeaponConfig config = equippedWeapons[i];
                    if (config != null)
                    {
                        // Each equipped config is passed to a new WeaponConfig; empty equipped
                        // slots stay null at the same index.
                        currentWeapons[i] = new WeaponConfig(config);
                    }
                }
            }
            else
            {
                // Override i fills slot i of a fixed two-slot array; with a single override the
                // second slot stays null.
                currentWeapons = new WeaponConfig[2];
                for (int i = 0; i < overridedWeaponsInfo.Length; i++)
                {
                    OverridedWeaponInfo weaponInfo = overridedWeaponsInfo[i];
                    WeaponConfig config = weaponManager.GetWeapon(weaponInfo.WeaponID, weaponInfo.WeaponUpgrades);
                    currentWeapons[i] = config;
                }
            }
        }
    }
}
