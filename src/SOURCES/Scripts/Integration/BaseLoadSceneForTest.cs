/*
 * Base class for scene-loading tests: LoadScene loads SceneName (default "TestScene", overridable)
 * asynchronously, waits a frame at a time until it is done, and only then stores
 * SceneContext.Instance in context; the TearDown clears Mocks after each test.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Injectro.Test.Integration
{
	public class BaseLoadSceneForTest
	{
		protected InjectroContext context;

		protected virtual string SceneName {
			get { return "TestScene"; }
		}

		public IEnumerator LoadScene()
		{
			yield return LoadScene(SceneName);
		}

		public IEnumerator LoadScene(string sceneName, LoadSceneMode loadingMode = LoadSceneMode.Single)
		{
			AsyncOperation handler = SceneManager.LoadSceneAsync(sceneName, loadingMode);
			while (!handler.isDone) {
				yield return null;
			}
			context = SceneContext.Instance;
		}


		[TearDown]
		public void ClearMocks()
		{
			Mocks.ClearMocks();
		}
	}
}
