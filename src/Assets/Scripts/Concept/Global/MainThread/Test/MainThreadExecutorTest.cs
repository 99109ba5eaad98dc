/*
 * Play-mode tests for MainThreadExecutor. The first checks that work queued from a background
 * thread reaches a mocked dependency. The second checks that the scene-unload handler drops
 * pending scene actions while global ones still run. For that it swaps in a substitute
 * ILoadSceneManager that captures the handler the executor registers in PostResolved, so the test
 * can fire it by hand.
 */
using System;
using System.Collections;
using System.Threading;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Global.MainThread.Test
{
    public class MainThreadExecutorTest : BaseLoadSceneForTest
    {
        protected override string SceneName
        {
            get { return "MainThreadExecutorTestScene"; }
        }

        [UnityTest]
        public IEnumerator Call_from_parallel_thread_recieved()
        {
            yield return LoadScene();

            // This direct call is one received SaveValue, so the later count of two shows the
            // queued call ran exactly once.
            var preferenceManager = Common.TestHelpers.TestUtils.Mock<IPreferenceManager>();
            preferenceManager.SaveValue("intValue", 10);
            preferenceManager.Received().SaveValue("intValue", 10);

            // The thread only queues the action; its SaveValue runs later in the executor's
            // Update, and the one-second wait gives it frames to do so.
            Thread thread = new Thread(MainThreadSaveCall);
            thread.Start(preferenceManager);
            yield return new WaitForSeconds(1f);

            preferenceManager.Received().SaveValue("stringValue2", "test2");
            preferenceManager.ReceivedWithAnyArgs(2).SaveValue(string.Empty, new object());

            yield return null;
        }

        [UnityTest]
        public IEnumerator Not_Run_Scene_Actions()
        {
            var loadSceneManager = Substitute.For<ILoadSceneManager>();
            Action<SceneEvent> changeSceneAction = null;
            loadSceneManager.When(manager => manager.AddListener(Arg.Any<SceneEvent>(), Arg.Any<Action<SceneEvent>>(),
                    Arg.Any<EventContextType>())).Do(info =>
            {
                // Argument index 1 is the handler the executor passes, which is OnSceneUnload.
                changeSceneAction = info.ArgAt<Action<SceneEvent>>(1);
            });
            Mocks.Add<ILoadSceneManager>(loadSceneManager);
            yield return LoadScene();

            IMainThreadExecutor mainThreadExecutor = context.GetBean<IMainThreadExecutor>();
            var sceneBool = false;
            var globalBool = false;
            Action sceneAction = () => { sceneBool = true; };
            Action globalAction = () => { globalBool = true; };

            // Both actions run within the 0.2-second wait, because Update empties the queues on
            // the following frames.
            mainThreadExecutor.Run(sceneAction, EventContextType.Scene);
            mainThreadExecutor.Run(globalAction, EventContextType.Global);
            yield return new WaitForSeconds(0.2f);
            Assert.That(sceneBool, Is.True);
            Assert.That(globalBool, Is.True);

            sceneAction = () => { sceneBool = false; };
            globalAction = () => { globalBool = false; };

            mainThreadExecutor.Run(sceneAction, EventContextType.Scene);
            mainThreadExecutor.Run(globalAction, EventContextType.Global);
            // This fires before yielding, so no Update has run the two new actions yet. The
            // handler ignores its argument, so any SceneEvent clears the scene queue. sceneBool
            // stays true while the global action still sets globalBool to false.
            changeSceneAction(new LoadSceneEvent());
            yield return new WaitForSeconds(0.2f);
            Assert.That(sceneBool, Is.True);
            Assert.That(globalBool, Is.False);
        }

        private void MainThreadSaveCall(object manager)
        {
            var preferenceManager = (IPreferenceManager) manager;
            // Run with no context argument goes to the scene queue.
            context.GetBean<IMainThreadExecutor>().Run(() =>
            {
                preferenceManager.SaveValue("stringValue2", "test2");
            });
        }
    }
}
