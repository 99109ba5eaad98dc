using UnityEngine;

namespace Brarorix.Injectro.Core {
	/// <summary>
	/// The context of the global beans: it, its preset objects and its scanned singletons live across scene loads, and every
	/// SceneContext resolves from its beans. A second one, from a second load of its scene, removes itself.
	/// </summary>
	public class GlobalContext : SceneContext {
		public static new GlobalContext Instance { get; private set; }

		protected override void Awake () {
			// A second GlobalContext destroys its own object and leaves the first one's beans in
			// place.
			if (Instance != null) {
				Destroy (gameObject);
				return;
			}
			Instance = this;
			// The base Awake is not run, so SceneContext.Instance is taken only when no scene
			// context set it first.
			if (SceneContext.Instance == null) {
				SceneContext.Instance = this;
			}
			InitBeans ();
			DontDestroyOnLoad (gameObject);
			foreach (GameObject preset in SingletonBeanPresetObjects) {
				DontDestroyOnLoad (preset);
			}
		}

		protected override void OnDestroy () {
			if (Instance == this) {
				Instance = null;
			}
			base.OnDestroy ();
		}

		/// <summary>
		/// The scanned singletons outlive scene loads along with this context.
		/// </summary>
		protected override void ScannedSingletonDestroyOnLoad (GameObject sceneGameObject) {
			DontDestroyOnLoad (sceneGameObject);
		}
	}
}
