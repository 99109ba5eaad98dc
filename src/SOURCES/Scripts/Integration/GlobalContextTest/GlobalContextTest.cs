/*
 * Integration tests for a GlobalContext working alongside a SceneContext. LoadScenes loads
 * "GlobalContextTestScene" and then "GlobalContextTestScene2", waiting frames for each, and only
 * then caches both Instance singletons. The tests check beans resolved through either context,
 * injection of the global context itself, and that a global prototype survives loading another
 * scene. The TearDown destroys every active root GameObject, including ones that survived scene
 * changes.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.SingletonAnnotation;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.Injectro.Test.Integration.GlobalContextTest
{
	public class GlobalContextTest
	{
		private SceneContext context;
		private GlobalContext globalContext;

		public IEnumerator LoadScenes()
		{
			AsyncOperation handler = SceneManager.LoadSceneAsync("GlobalContextTestScene");
			while (!handler.isDone) {
				yield return null;
			}
			// The second scene replaces the first because the default mode is Single; both
			// Instance properties are read only after the two loads finish.
			handler = SceneManager.LoadSceneAsync("GlobalContextTestScene2");
			while (!handler.isDone) {
				yield return null;
			}
			context = SceneContext.Instance;
			globalContext = GlobalContext.Instance;
		}

		[TearDown]
		public void DestroyEveryObject()
		{
			// Only root objects are destroyed, because DestroyImmediate on a root takes its
			// children with it; Unity's null check then skips children already destroyed with
			// their root, before their transform is read.
			GameObject[] allObjects = Object.FindObjectsOfType<GameObject>();
			int destroyedCount = 0;
			foreach (GameObject gameObject in allObjects) {
				if (null != gameObject && gameObject.transform.parent == null) {
					Object.DestroyImmediate(gameObject);
					destroyedCount++;
				}
			}
			Debug.LogFormat("{0} objects destroyed", destroyedCount);
		}

		[UnityTest]
		public IEnumerator Resolve_global_beans_from_scene_context()
		{
			yield return LoadScenes();
			var globalBean = context.GetBean<IGlobalBean>();
			var onSceneBean = context.GetBean<IOnSceneBean>();
			// The casts pick the CreatePrototype overload that takes a Transform and a GameObject;
			// both arguments are null here.
			var prototypeBean = context.CreatePrototype<IPrototypeBean3>((Transform)null, (GameObject)null);
			var prototypeBean3 = (PrototypeBean3)prototypeBean;
			Assert.That(globalBean.DoWork(), Is.EqualTo("GlobalBean.DoWork"));
			Assert.That(((GlobalBean)globalBean).globalBean2, Is.Not.Null);
			// Casting to MonoBehaviour and then to bool uses Unity's object test, so these asserts
			// fail for destroyed components as well as for null references.
			Assert.True((bool)(MonoBehaviour)globalBean);
			Assert.True((bool)(MonoBehaviour)((GlobalBean)globalBean).globalBean2);
			Assert.That(onSceneBean, Is.Not.Null);
			var sceneBean = (OnSceneBean)onSceneBean;
			Assert.That(sceneBean.insideBean, Is.Not.Null);
			Assert.That(sceneBean.saBean, Is.Not.Null);
			Assert.That(prototypeBean.DoWork(), Is.EqualTo("PrototypeBean3.DoWork"));
			Assert.That(prototypeBean3.globalBean, Is.Not.Null);
			Assert.True((bool)(MonoBehaviour)prototypeBean3.globalBean);
			Assert.That(prototypeBean3.singletonBean, Is.Not.Null);
			yield return null;
		}

		[UnityTest]
		public IEnumerator Resolve_global_beans_from_global_context()
		{
			yield return LoadScenes();
			var globalPrototypeBean = globalContext.CreatePrototype<IGlobalPrototypeBean>((Transform)null, (GameObject)null);
			Assert.That(globalPrototypeBean.DoWork(), Is.EqualTo("GlobalPrototypeBean.DoWork"));
			Assert.That(((GlobalPrototypeBean)globalPrototypeBean).globalBean2, Is.Not.Null);
			yield return null;
		}

		[UnityTest]
		public IEnumerator Global_proto_exist_after_scene_change()
		{
			yield return LoadScenes();
			// Two global prototypes are created and the second one is kept; after "Empty" replaces
			// the test scenes, it must still be non-null and alive.
			globalContext.CreatePrototype<IGlobalPrototypeBean>((Transform)null, (GameObject)null);
			var globalPrototypeBean = globalContext.CreatePrototype<IGlobalPrototypeBean>((Transform)null, (GameObject)null);
			var prototypeBean = (GlobalPrototypeBean)globalPrototypeBean;
			Assert.That(prototypeBean, Is.Not.Null);
			Assert.True((bool)prototypeBean);
			AsyncOperation handler = SceneManager.LoadSceneAsync("Empty");
			while (!handler.isDone) {
				yield return null;
			}
			Assert.That(prototypeBean, Is.Not.Null);
			Assert.True((bool)prototypeBean);
			yield return null;
		}

		[UnityTest]
		public IEnumerator Inejct_global_context_into_bean()
		{
			yield return LoadScenes();
			var globalPrototypeBean = globalContext.CreatePrototype<IGlobalPrototypeBean>((Transform)null, (GameObject)null);
			var prototypeBean = (GlobalPrototypeBean)globalPrototypeBean;
			// The injected context must be the GlobalContext instance, not the scene context.
			Assert.That(prototypeBean.context, Is.EqualTo(globalContext));
			Assert.That(globalPrototypeBean.DoWork(), Is.EqualTo("GlobalPrototypeBean.DoWork"));
			Assert.That(((GlobalPrototypeBean)globalPrototypeBean).globalBean2, Is.Not.Null);
			Assert.True((bool)(MonoBehaviour)((GlobalPrototypeBean)globalPrototypeBean).globalBean2);
			yield return null;
		}
	}
}
