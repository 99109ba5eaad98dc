/*
 * Loads scenes by name from a fixed pool in which each name carries a flag. A true flag means the
 * name is loaded directly. A false flag means the network resources manager must report the
 * scene's bundle as downloaded, and then the name it returns from GetSceneFromBundle is loaded
 * instead. Loading runs in a coroutine that opens the loading view, waits one frame end, then
 * polls the async operation. The manager also relays Unity's scene loaded and unloaded callbacks
 * as SceneEvents through its EventController once PostResolved has wired them up.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Loading;
using Brarorix.Concept.Global.NetworkResources;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.LoadScene
{
	[Singleton]
	public class LoadSceneManager : MonoBehaviour, ILoadSceneManager, IPostResolved, IEventController<SceneEvent>
	{
		[Inject]
		private INetworkResourcesManager networkResourcesManager;

		[Inject]
		private ILoadingView loadingView;

		/// <summary>
		/// Names missing from this pool are refused with a log message; only TestScene2 is flagged
		/// false.
		/// </summary>
		private static readonly Dictionary<string, bool> scenesPool = new Dictionary<string, bool>()
		{
			{ "TestScene1", true },
			{ "TestScene2", false },
			{ "InitScene", true },
			{ "RoundMainT1_Tutorial", true },
			{ "RoundMainT1_1", true },
			{ "RoundMainT1_2", true },
			{ "RoundMainT1_3", true },
			{ "RoundMainT1_4", true },
			{ "RoundMainT1_5", true },
			{ "RoundMainT1_6", true },
			{ "RoundMainT1_7", true },
			{ "RoundMainT1_8", true },
			{ "RoundMainT1_9", true },
			{ "RoundMainT1_10", true },
			{ "RoundMainT1_11", true },
			{ "RoundMainT1_12", true },
			{ "RoundMainT1_13", true },
			{ "RoundMainT1_14", true },
			{ "RoundMainT1_15", true },
			{ "RoundMainT1_16", true },
			{ "RoundMainT1_17", true },
			{ "RoundMainT1_18", true },
			{ "RoundMainT1_19", true },
			{ "RoundMainT1_20", true },
			{ "RoundMainT1_21", true },
			{ "RoundMainT1_22", true },
			{ "RoundMainT1_23", true },
			{ "RoundMainT1_24", true },
			{ "RoundMainT1_Boss", true },
			{ "RoundSupportT1_1", true },
			{ "RoundSupportT1_2", true },
			{ "RoundSupportT1_3", true },
			{ "RoundSupportT1_4", true },
			{ "RoundSupportT1_5", true },
			{ "LocationSceneAlpha", true },
			{ "LocationSceneAlphaInteriorHall", true },
			{ "LocationSceneAlphaInteriorRoom", true },
			{ "ChallengeScenario", true },
			{ "Menu", true },
		};
		private readonly EventController<SceneEvent> eventController;

		public LoadSceneManager()
		{
			eventController = new EventController<SceneEvent>(this, false);
		}

		/// <summary>
		/// Returns every pool name, whatever its flag.
		/// </summary>
		public static string[] GetAvailableScenes()
		{
			return scenesPool.Keys.ToArray();
		}

		public void LoadSceneAsync(string sceneName, LoadSceneMode loadSceneMode = LoadSceneMode.Single,
			bool activateAfterLoad = false)
		{
			if (!HaveSceneInPool(sceneName))
				return;

			// For a false-flag scene whose bundle is not reported downloaded, the call just
			// returns without loading.
			if (!scenesPool[sceneName] && !networkResourcesManager.GetSceneBundleDownloadedStatus(sceneName, true))
				return;

			if (scenesPool[sceneName])
				StartCoroutine(LoadingProcess(sceneName, loadSceneMode, activateAfterLoad));
			else
			{
				// The coroutine receives the name from the network manager, not the pool name, and
				// that name is also used later for SetActiveScene.
				string fullBundleName = networkResourcesManager.GetSceneFromBundle(sceneName);
				StartCoroutine(LoadingProcess(fullBundleName, loadSceneMode, activateAfterLoad));
			}
		}

		/// <summary>
		/// Repeats the checks before delegating, so for a false-flag scene the download status is
		/// queried here and again inside LoadSceneAsync.
		/// </summary>
		public void TryLoadScene(string sceneName, LoadSceneMode loadSceneMode = LoadSceneMode.Single,
			bool activateAfterLoad = false)
		{
			if (!HaveSceneInPool(sceneName))
				return;

			if (scenesPool[sceneName])
				LoadSceneAsync(sceneName, loadSceneMode, activateAfterLoad);
			else
			{
				if (networkResourcesManager.GetSceneBundleDownloadedStatus(sceneName, true))
					LoadSceneAsync(sceneName, loadSceneMode, activateAfterLoad);
			}
		}

		public bool SceneIsReady(string sceneName, bool autoStartDownload = true)
		{
			float downloadingProgress;
			return SceneIsReady(sceneName, out downloadingProgress, autoStartDownload);
		}

		/// <summary>
		/// progress stays 0 for unknown or true-flag scenes; only bundle scenes get a value from
		/// the network manager, which also decides whether to start the download.
		/// </summary>
		public bool SceneIsReady(string sceneName, out float downloadingProgress, bool autoStartDownload = true)
		{
			downloadingProgress = 0.0f;

			if (!HaveSceneInPool(sceneName))
				return false;

			if (scenesPool[sceneName])
				return true;

			return networkResourcesManager.GetSceneBundleDownloadedStatus(sceneName, out downloadingProgress,
				autoStartDownload);
		}

		public void AddListener(SceneEvent baseEvents, System.Action<SceneEvent> action,
			EventContextType eventContextType = EventContextType.Scene)
		{
			eventController.AddListener(baseEvents, action, eventContextType);
		}

		public void RemoveListener(SceneEvent baseEvent, System.Action<SceneEvent> action,
			EventContextType eventContextType = EventContextType.Scene)
		{
			eventController.RemoveListener(baseEvent, action, eventContextType);
		}

		/// <summary>
		/// The Unity callbacks are attached here, so no SceneEvent is raised before the container
		/// has resolved this manager.
		/// </summary>
		public void PostResolved()
		{
			eventController.SubscribeOnSceneUnload();
			SceneManager.sceneUnloaded += OnSceneUnload;
			SceneManager.sceneLoaded += OnSceneLoad;
		}

		private void OnSceneUnload(Scene s)
		{
			eventController.RaiseEvent(new UnloadSceneEvent() {Scene = s});
		}

		private void OnSceneLoad(Scene s, LoadSceneMode mode)
		{
			eventController.RaiseEvent(new LoadSceneEvent() {Scene = s, Mode = mode});
		}

		/// <summary>
		/// Logs the missing name and returns false, which makes every public entry point return
		/// early.
		/// </summary>
		private bool HaveSceneInPool(string sceneName)
		{
			if (scenesPool.ContainsKey(sceneName))
				return true;

			Debug.LogFormat("Don't have scene {0} in scenes pool.", sceneName);
			return false;
		}

		/// <summary>
		/// Opens the loading view but does not close it; closing happens elsewhere.
		/// </summary>
		private IEnumerator LoadingProcess(string sceneName, LoadSceneMode loadSceneMode, bool activateAfterLoad)
		{
			loadingView.Open();

			// Resumes after the current frame has rendered, so the opened loading view is drawn
			// before loading begins.
			yield return new WaitForEndOfFrame();

			AsyncOperation loading = SceneManager.LoadSceneAsync(sceneName, loadSceneMode);
			while (!loading.isDone)
				yield return null;

			// With activateAfterLoad the newly loaded scene becomes the active one, which matters
			// under Additive mode.
			if (activateAfterLoad)
				SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
		}
	}
}
