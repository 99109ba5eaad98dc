/*
 * Play-mode test that drives the scene loader through two loads: one scene built into the player,
 * and one whose path comes from a downloaded asset bundle. The network resources manager is
 * replaced by a substitute registered in Mocks before the host scene loads, and the loader is then
 * fetched from the global context. Three listeners write into local flags: one for load, one for
 * unload, and one registered without a context type. After each load request the test waits a
 * fixed real-time interval, then asserts on the flags.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using NSubstitute;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;
using System;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.NetworkResources;
using NUnit.Framework;
using Brarorix.Injectro.Test.Integration;

namespace Brarorix.Concept.Global.LoadScene.Test
{
    public class LoadSceneManagerTest
    {
        private const string ScenePathForLoad = "TestLoadScene";

        private const string SceneNameInBuild = "TestScene1";
        private const string SceneNameInBundle = "TestScene2";
        private const string BundleForTestURL = "http://files.example/network-resources/uploads/testbundleforloadscene";
        private const float SceneLoadTimeOut = 2f;

        private GlobalContext globalContext;



        /// <summary>
        /// Loads the host scene by its constant path and only afterwards reads
        /// GlobalContext.Instance, so the field refers to the context that exists once that scene
        /// is up.
        /// </summary>
        public IEnumerator LoadScene(string name) {
            AsyncOperation loadSceneAsync = SceneManager.LoadSceneAsync(ScenePathForLoad);
            yield return loadSceneAsync;

            globalContext = GlobalContext.Instance;
        }

        [UnityTest]
        public IEnumerator LoadScene() {
            // Registered before the host scene is loaded, so the substitute is already in place
            // when the loader bean is resolved from the context.
            INetworkResourcesManager resourcesManager = Substitute.For<INetworkResourcesManager>();
            Mocks.Add<INetworkResourcesManager>(resourcesManager);

            // Downloads a real asset bundle so the stubbed manager can hand back a genuine scene
            // path taken from it.
            WWW download = new WWW(BundleForTestURL);
            yield return download;

            if (download.error != null) {
                yield return null;
            }
                

            AssetBundle bundle = download.assetBundle;
            var scenePath = bundle.GetAllScenePaths()[0];
            // Every stub matches any bundle name. The scene path is the bundle's first scene, and
            // both download-status overloads answer true, so the loader treats the bundle as
            // already downloaded.
            resourcesManager.GetSceneFromBundle(Arg.Any<string>()).Returns(scenePath);
            resourcesManager.GetSceneBundleDownloadedStatus(Arg.Any<string>(), true).Returns(true);
            resourcesManager.GetSceneBundleDownloadedStatus(Arg.Any<string>(), out var _, Arg.Any<bool>()).Returns(true);


            yield return LoadScene(ScenePathForLoad);

            ILoadSceneManager loadSceneManager = globalContext.GetBean<ILoadSceneManager>();
            bool sceneIsLoaded = false;
            bool sceneIsUnloaded = false;
            // Starts true and is only cleared by deleteAction. That listener is added without a
            // context type, and the last assert requires that it never ran.
            bool eventDeletedOnSceneChange = true;

            SceneEvent loadSceneEvent = new LoadSceneEvent();
            SceneEvent unloadSceneEvent = new UnloadSceneEvent();

            // Records the isLoaded state of the scene carried by the load event, not merely that
            // the event fired.
            Action<SceneEvent> loadAction = s => {
                sceneIsLoaded = s.Scene.isLoaded;
            };

            Action<SceneEvent> unloadAction = s => {
                sceneIsUnloaded = true;
            };

            Action<SceneEvent> deleteAction = s => {
                eventDeletedOnSceneChange = false;
            };

            loadSceneManager.AddListener(loadSceneEvent, deleteAction);
            loadSceneManager.AddListener(loadSceneEvent, loadAction, EventContextType.Global);
            loadSceneManager.AddListener(unloadSceneEvent, unloadAction, EventContextType.Global);

            // A load is only started when SceneIsReady reports the scene available; otherwise no
            // load happens and the flags keep their earlier values.
            if (loadSceneManager.SceneIsReady(SceneNameInBuild)) {
                loadSceneManager.LoadSceneAsync(SceneNameInBuild, LoadSceneMode.Single, false);
            }
            
            // A fixed wait of SceneLoadTimeOut (2) real seconds stands in for awaiting the load,
            // so a slower load makes the asserts see flags that have not been set yet.
            yield return new WaitForSecondsRealtime(SceneLoadTimeOut);

            //=======Load scene from downloaded assetBundle=======
            sceneIsLoaded = false;
            // sceneIsLoaded was reset just above, so only the bundle scene's load event can set it
            // to true again.
            if (loadSceneManager.SceneIsReady(SceneNameInBundle)) {
                loadSceneManager.LoadSceneAsync(SceneNameInBundle, LoadSceneMode.Single, false);
            }

            yield return new WaitForSecondsRealtime(SceneLoadTimeOut);

            // Checks that the bundle scene path was requested from the substitute. Then checks
            // that the load and unload listeners fired and the listener added without a context
            // never did.
            resourcesManager.Received().GetSceneFromBundle(Arg.Any<string>());
            Assert.IsTrue(sceneIsLoaded);
            Assert.IsTrue(sceneIsUnloaded);
            Assert.IsTrue(eventDeletedOnSceneChange);
            yield return null;
        }
    }
}
