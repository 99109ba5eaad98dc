/*
 * Tests on "LocalInitiatorTestScene". One only loads the scene and passes if no error arises. The
 * other then additively loads the scene named by the SceneContext's GlobalContextSceneName and
 * waits one more frame, passing if nothing fails.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.Injectro.Test.Integration.InitGlobalContext
{
	public class InitGlobalContextTest : BaseLoadSceneForTest
	{

		protected override string SceneName {
			get { return "LocalInitiatorTestScene"; }
		}

		[UnityTest]
		public IEnumerator Scene_with_local_context_loaded_correctly()
		{
			yield return LoadScene();
			yield return null;
		}

		[UnityTest]
		public IEnumerator SceneManager_sceneLoaded_event_is_clear()
		{
			yield return LoadScene();
			string globalContextSceneName = ((SceneContext)context).GlobalContextSceneName;
			AsyncOperation handler = SceneManager.LoadSceneAsync(globalContextSceneName, LoadSceneMode.Additive);
			while (!handler.isDone) {
				yield return null;
			}
			yield return null;
		}
	}
}
