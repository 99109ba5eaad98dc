/*
 * Runs a step-by-step tutorial across scenes. Once its dependencies resolve, it registers an
 * unload handler. When the init scene is the only scene loaded, it sends session analytics and
 * opens the privacy policy, whose callback starts the tutorial. Starting reads and then sets the
 * "TutorialPassed" preference, stashes the tutorial round setup, and loads either the first
 * tutorial scene or the default scene. Each single-mode scene load picks the first unpassed
 * scenario for that scene. InitNextScenarioStep then walks its elements, activating the agent
 * registered under each key. Agents report focus and completion back, and these reports open and
 * close the view.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.Loading;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.PrivacyPolicy;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Concept.Global.Tutorial
{
    [Singleton]
    [PostResolveDependency(typeof(ILoadSceneManager), typeof(IPreferenceManager), typeof(IAnalyticsManager))]
    public class TutorialManager : MonoBehaviour, ITutorialManager, IPostResolved
    {
        /// <summary>
        /// Line and round IDs written to the info stash before the first tutorial scene loads.
        /// </summary>
        private const int LineIDWithTutorialRound = 0;
        private const int TutorialRoundID = 11;

        [SerializeField, SelectiveString("SceneNames")]
        private string initScene;

        [SerializeField, SelectiveString("SceneNames")]
        private string firstTutorialScene;

        [SerializeField, SelectiveString("SceneNames")]
        private string defaultScene;

        [SerializeField] private TutorialScenario[] scenarios;
        [Inject] private ILoadSceneManager loadSceneManager;
        [Inject] private ITutorialView tutorialView;
        [Inject] private ILocalizationManager localizationManager;
        [Inject] private IPreferenceManager preferenceManager;
        [Inject] private IInfoStashManager infoStashManager;
        [Inject] private ILoadingView loadingView;
        [Inject] private IPrivacyPolicyView privacyPolicyView;
        [Inject] private IAnalyticsManager analyticsManager;
        /// <summary>
        /// Agents keyed by GetAgentKey. Duplicate keys throw, and the map is cleared on every scene
        /// unload except "Preview Scene".
        /// </summary>
        private readonly Dictionary<string, BaseTutorialAgent> agents = new Dictionary<string, BaseTutorialAgent>();
        private TutorialScenario currentScenario;
        /// <summary>
        /// -1 means no step has started yet. InitNextScenarioStep increments before reading, so the
        /// first step uses index 0.
        /// </summary>
        private int currentIndexInScenario = -1;
        private BaseTutorialAgent currentExpectedAgent;
        private TutorialScenarioElement currentScenarioElement;
        /// <summary>
        /// True only while the view is open for the current expected agent.
        /// </summary>
        private bool agentShow;
        private bool isTutorialActive;


        public void PostResolved()
        {
            loadSceneManager.AddListener(new UnloadSceneEvent(), OnSceneUnload, EventContextType.Global);
            // Leaves early unless the active scene is the init scene and it is the only scene
            // loaded. The unload listener above is registered in either case.
            if (SceneManager.GetActiveScene().name != initScene || SceneManager.sceneCount > 1) return;

            analyticsManager.SendEvent(AnalyticsEventType.SessionStart);
            analyticsManager.SendEventReliable(AnalyticsEventType.SessionAlive);
            privacyPolicyView.Open(StartTutorial);
        }

        public void TutorialAgentResolved(BaseTutorialAgent agent)
        {
            var key = agent.GetAgentKey();
            if (agents.ContainsKey(key))
            {
                throw new Exception(
                    $"Find dublicate tutorial keys on objects: {agents[key].gameObject} and {agent.gameObject}.");
            }

            agents.Add(key, agent);
        }

        public void TutorialAgentProcessed(BaseTutorialAgent agent)
        {
            // Completion reports from any agent other than the expected one are dropped.
            if (agent != currentExpectedAgent) return;
            // Analytics are sent only for elements whose key is not the empty string.
            if (currentScenarioElement != null && currentScenarioElement.AnalyticsKey != string.Empty)
                analyticsManager.SendEventReliable(AnalyticsEventType.TutMenu, currentScenarioElement.AnalyticsKey);
            tutorialView.Close();
            currentExpectedAgent = null;
            InitNextScenarioStep();
        }

        public void TutorialAgentFocus(BaseTutorialAgent agent)
        {
            if (!isTutorialActive) return;
            // The agentShow check keeps a repeated focus from reopening a view that is already
            // shown.
            if (agent == currentExpectedAgent && !agentShow)
            {
                HandleAgent(agent);
            }
        }

        public void TutorialAgentFocusLost(BaseTutorialAgent agent)
        {
            if (!isTutorialActive) return;
            if (agent == currentExpectedAgent && agentShow)
            {
                tutorialView.Close();
                agentShow = false;
            }
        }

        /// <summary>
        /// Clears all step state and removes the load listener, so later scenes start no scenario.
        /// "TutorialPassed" was already saved as true at start, so the tutorial does not come back
        /// on the next launch.
        /// </summary>
        public void SkipTutorial()
        {
            tutorialView.Close();
            currentScenario = null;
            currentIndexInScenario = -1;
            isTutorialActive = false;
            agentShow = false;
            currentExpectedAgent.DisableAgent();
            currentExpectedAgent = null;
            loadSceneManager.RemoveListener(new LoadSceneEvent(), OnSceneLoad, EventContextType.Global);
        }

        public bool IsTutorialShowing()
        {
            return agentShow;
        }

        private void StartTutorial()
        {
            // The preference is saved as passed before any step runs, so leaving partway through
            // still skips the tutorial on the next launch.
            isTutorialActive = !preferenceManager.LoadValue<bool>("TutorialPassed");
            if (isTutorialActive)
            {
                loadSceneManager.AddListener(new LoadSceneEvent(), OnSceneLoad, EventContextType.Global);
                preferenceManager.SaveValue("TutorialPassed", true);
            }

            // MonoBehaviour.Invoke calls by name, so this string has to match the method name
            // exactly.
            Invoke("LoadStartSceneDeferred", 0.1f);
        }

        private void LoadStartSceneDeferred()
        {
            if (isTutorialActive)
            {
                infoStashManager.SetLineID(LineIDWithTutorialRound);
                infoStashManager.SetRoundID(TutorialRoundID);
                infoStashManager.SetOverridedWeaponsInfo(new[]
                {
                    new OverridedWeaponInfo
                    {
                        WeaponID = 0,
                        WeaponUpgrades = Array.Empty<int>()
                    },
                    new OverridedWeaponInfo
                    {
                        WeaponID = 1,
                        WeaponUpgrades = Array.Empty<int>()
                    }
                });
                infoStashManager.SetRoundDescription(localizationManager.Translate("Tutorial_Round_Description_Key"));
                var task = localizationManager.Translate("Tutorial_Task_Key");
                infoStashManager.SetRoundTask(task);
                // The same translated task text is shown on the loading view.
                loadingView.SetMissionText(task);
            }

            var firstSceneName = isTutorialActive ? firstTutorialScene : defaultScene;
            loadSceneManager.LoadSceneAsync(firstSceneName, LoadSceneMode.Single, false);
        }


        private void OnSceneLoad(SceneEvent sceneEvent)
        {
            var loadSceneEvent = sceneEvent as LoadSceneEvent;
            // Additive loads, and any load while the tutorial is inactive, leave the current
            // scenario unchanged.
            if (loadSceneEvent.Mode == LoadSceneMode.Additive || !isTutorialActive)
                return;
            currentScenario = null;
            for (var i = 0; i < scenarios.Length; i++)
            {
                var scenario = scenarios[i];
                // The first unpassed scenario for this scene wins. With two scenarios for the same
                // scene, the second one runs on a later load after the first is marked passed.
                if (scenario.ScenarioScene == sceneEvent.Scene.name && !scenario.IsPassed)
                {
                    currentScenario = scenario;
                    currentIndexInScenario = -1;
                    break;
                }
            }

            // The first step is deferred by 0.1 seconds, so agents that register themselves in
            // that interval can be found by key.
            if (currentScenario != null) Invoke("InitNextScenarioStep", 0.1f);
        }

        private void OnSceneUnload(SceneEvent sceneEvent)
        {
            // Unloading "Preview Scene" keeps the agent registry and the view as they are.
            if (sceneEvent.Scene.name == "Preview Scene") return;
            agents.Clear();
            if (isTutorialActive)
                tutorialView.Close();
        }

        private void InitNextScenarioStep()
        {
            if (currentScenario == null) return;
            currentIndexInScenario++;
            // For example, with 3 elements the index reaches 3 after the last step. The scenario
            // is then marked passed, but the whole tutorial is switched off only if it is the last
            // entry in scenarios.
            if (currentIndexInScenario >= currentScenario.ScenarioElements.Length)
            {
                if (currentScenario == scenarios[scenarios.Length - 1])
                {
                    isTutorialActive = false;
                }

                currentScenario.IsPassed = true;
                currentScenario = null;
                currentIndexInScenario = -1;
                return;
            }

            currentScenarioElement = currentScenario.ScenarioElements[currentIndexInScenario];
            // A key with no registered agent in the current scene throws.
            if (!agents.TryGetValue(currentScenarioElement.UIElementKey, out BaseTutorialAgent tutorialAgent))
            {
                throw new Exception(
                    $"Not found tutorial agent for key: {currentScenarioElement.UIElementKey}.");
            }

            tutorialAgent.ActivateAgent();
            currentExpectedAgent = tutorialAgent;
            agentShow = false;
            // An agent that is not in focus stays expected but unshown until TutorialAgentFocus
            // reports it.
            if (tutorialAgent.IsAgentInFocus())
            {
                HandleAgent(tutorialAgent);
            }
        }

        /// <summary>
        /// Reads currentScenario and currentScenarioElement, so it is only valid while a step is
        /// current.
        /// </summary>
        private void HandleAgent(BaseTutorialAgent tutorialAgent)
        {
            tutorialView.Open();
            tutorialView.SetPointerArea(tutorialAgent.ParentCanvas, tutorialAgent.RectTransform,
                currentScenarioElement.PointerType);
            tutorialView.ToggleSkipTutorialButton(currentScenario.CanSkipped);
            var description = localizationManager.Translate(currentScenarioElement.DescriptionKey);
            tutorialView.SetAreaDescription(description);
            agentShow = true;
        }
    }
}
