using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Injectro.Core {
	/// <summary>
	/// The context of a scene: on Awake it takes the global context's beans (loading GlobalContextSceneName
	/// additively first when no global context exists yet), then scans and injects the scene's beans.
	/// </summary>
	public class SceneContext : BaseInjectroContext {
		public string GlobalContextSceneName = "InitScene";

		public static SceneContext Instance { get; protected set; }

		protected virtual void Awake () {
			Instance = this;
			// An empty scene name skips the load: the context starts at once without global beans.
			if (GlobalContext.Instance != null || string.IsNullOrEmpty (GlobalContextSceneName)) {
				InitContext ();
				return;
			}
			// Subscribed before the load starts, so the load's sceneLoaded is not missed;
			// OnDestroy unsubscribes if the load never ends.
			SceneManager.sceneLoaded += OnGlobalContextSceneLoaded;
			SceneManager.LoadSceneAsync (GlobalContextSceneName, LoadSceneMode.Additive);
		}

		protected virtual void OnDestroy () {
			SceneManager.sceneLoaded -= OnGlobalContextSceneLoaded;
			if (Instance == this) {
				// Falls back to the global context, or null when there is none.
				Instance = GlobalContext.Instance;
			}
		}

		private void OnGlobalContextSceneLoaded (Scene scene, LoadSceneMode mode) {
			// Other scenes loaded meanwhile are ignored.
			if (scene.name != GlobalContextSceneName) {
				return;
			}
			SceneManager.sceneLoaded -= OnGlobalContextSceneLoaded;
			// Set again because a context woken in the loaded scene may have taken Instance.
			Instance = this;
			InitContext ();
		}

		private void InitContext () {
			// If the loaded scene held no GlobalContext, the beans start without global ones.
			if (GlobalContext.Instance != null) {
				SetGlobalContext (GlobalContext.Instance.SingletonContext);
			}
			InitBeans ();
		}
	}
}
