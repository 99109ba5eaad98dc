/*
 * Integration tests for ExternalThreadExecuter that load a test scene, resolve the executer from
 * the context and drive it from coroutines, using timed waits to let the background thread run.
 * They check that an action runs and that heavy work on the worker keeps frame times lower than on
 * the main thread. They also check that StopAll drops queued but not running work, that a scene
 * unload keeps only Global tasks, and that ExecuteInfo reports the switch to a running action. Two
 * tests register a substitute ILoadSceneManager through Mocks before loading, so they can capture
 * and fire the unload listener themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.ExternalThreadExecuter;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Global.ExternalThreadExecuter.Test
{
    public class ExternalThreadExecuterTest : BaseLoadSceneForTest
    {
        protected override string SceneName
        {
            get { return "ExternalThreadExecuterTestScene"; }
        }

        [UnityTest]
        public IEnumerator Call_parallel_thread_recieved()
        {
            yield return LoadScene();

            var result = Vector3.zero;
            ExternalThreadCall(info => result = Vector3.right);
            // One second is assumed to be enough for the background thread to run the action.
            yield return new WaitForSeconds(1);
            Assert.That(result, Is.EqualTo(Vector3.right));
        }

        [UnityTest]
        public IEnumerator Comparison_effects_of_calculations_on_main_thread()
        {
            yield return LoadScene();

            const int max = 10;
            var secondThreadTimes = 0f;
            var mainThreadTimes = 0f;
            var isCalculationEnded = false;

            var prev = DateTime.Now;
            var frameMilis = 0f;
            // Records the longest frame time over ten frames while ProcessLoad runs on the main
            // thread at the third frame; the second loop repeats this with the load on the
            // external thread and expects a shorter worst frame.
            for (int i = 0; i < max; i++)
            {
                if (i == 2)
                    ProcessLoad();

                if (mainThreadTimes < frameMilis)
                    mainThreadTimes = frameMilis;
                yield return new WaitForEndOfFrame();
                frameMilis = DateTime.Now.Subtract(prev).Milliseconds;
                prev = DateTime.Now;
            }

            yield return new WaitForEndOfFrame();
            prev = DateTime.Now;
            frameMilis = 0f;
            for (int i = 0; i < max; i++)
            {
                if (i == 2)
                    ExternalThreadCall(info =>
                    {
                        ProcessLoad();
                        isCalculationEnded = true;
                    });

                if (secondThreadTimes < frameMilis)
                    secondThreadTimes = frameMilis;

                yield return new WaitForEndOfFrame();
                frameMilis = DateTime.Now.Subtract(prev).Milliseconds;
                prev = DateTime.Now;
            }

            yield return new WaitForSeconds(1);

            Assert.IsTrue(isCalculationEnded);
            Assert.Greater(mainThreadTimes, secondThreadTimes);

        }

        [UnityTest]
        public IEnumerator Stop_run_external_thread()
        {
            yield return LoadScene();

            int i = 0;
            bool isWork = false;
            var externalThreadExecuter = context.GetBean<IExternalThreadExecuter>();

            externalThreadExecuter.Run(info => { isWork = true; });
            yield return new WaitForSeconds(1);
            Assert.IsTrue(isWork);

            // Trace: each task sleeps 1.5 s, and after 1 s the first is running, so StopAll
            // removes only the other two. Four seconds later just one increment has happened. A
            // later Run still works because a new worker is started.
            for (int j = 0; j < 3; j++)
            {
                externalThreadExecuter.Run(info => { Thread.Sleep(1500); i++; });
            }

            yield return new WaitForSeconds(1);
            externalThreadExecuter.StopAll();
            yield return new WaitForSeconds(4);
            Assert.That(i, Is.EqualTo(1));
            isWork = false;
            externalThreadExecuter.Run(info => { isWork = true; });

            yield return new WaitForSeconds(3);
            Assert.That(i, Is.EqualTo(1));
            Assert.IsTrue(isWork);

            yield return null;
        }

        [UnityTest]
        public IEnumerator Remove_local_tasks_on_scene_switch()
        {
            var loadSceneManager = Substitute.For<ILoadSceneManager>();
            System.Action<SceneEvent> act = null;
            // WhenForAnyArgs matches any arguments, so the executer's unload listener is captured
            // in act whatever context it is registered with.
            loadSceneManager.WhenForAnyArgs(manager => manager.AddListener(
                Arg.Any<UnloadSceneEvent>(),
                Arg.Any<System.Action<SceneEvent>>(),
                EventContextType.Scene))
                .Do(info => act = (System.Action<SceneEvent>) info[1]);
            Mocks.Add<ILoadSceneManager>(loadSceneManager);

            yield return LoadScene();
            IList<string> result = new List<string>();
            var externalThreadExecuter = context.GetBean<IExternalThreadExecuter>();
            externalThreadExecuter.Run(info =>
            {
                Thread.Sleep(300);
                result.Add("0");
            });
            // Task 0 sleeps 300 ms, so after 0.1 s it is running while 1, 2 and 3 are still
            // queued; firing the listener drops Scene tasks 1 and 3 and keeps Global task 2,
            // giving 0 then 2.
            yield return new WaitForSeconds(0.1f);
            externalThreadExecuter.Run(info => { result.Add("1"); });
            externalThreadExecuter.Run(info => { result.Add("2"); }, EventContextType.Global);
            externalThreadExecuter.Run(info =>
            {
                result.Add("3");
            });

            // The listener ignores its event argument, so passing a LoadSceneEvent triggers the
            // switch just as an unload event would.
            act(new LoadSceneEvent());
            yield return new WaitForSeconds(1);
            Assert.That(result.Count, Is.EqualTo(2));
            Assert.That(result[0], Is.EqualTo("0"));
            Assert.That(result[1], Is.EqualTo("2"));
        }

        [UnityTest]
        public IEnumerator Scene_changed()
        {
            var loadSceneManager = Substitute.For<ILoadSceneManager>();
            System.Action<SceneEvent> act = null;
            loadSceneManager.WhenForAnyArgs(manager => manager.AddListener(
                Arg.Any<UnloadSceneEvent>(),
                Arg.Any<System.Action<SceneEvent>>(),
                EventContextType.Scene))
                .Do(info => act = (System.Action<SceneEvent>) info[1]);
            Mocks.Add<ILoadSceneManager>(loadSceneManager);
            
            yield return LoadScene();
            var externalThreadExecuter = context.GetBean<IExternalThreadExecuter>();
            bool isSceneChanged = false;
            externalThreadExecuter.Run(info =>
            {
                // The first read comes right after the flag is reset, so it is false; the switch
                // fired during the 100 ms sleep makes the second read true.
                isSceneChanged = info.IsSceneChanged();
                Thread.Sleep(100);
                isSceneChanged = info.IsSceneChanged();
            });
            yield return new WaitForSeconds(0.01f);
            Assert.IsFalse(isSceneChanged);
            
            act(new LoadSceneEvent());
            yield return new WaitForSeconds(0.2f);

            Assert.IsTrue(isSceneChanged);
        }

        /// <summary>
        /// Uses the default Scene context.
        /// </summary>
        private void ExternalThreadCall(System.Action<ExternalThreadExecuter.ExecuteInfo> action)
        {
            context.GetBean<IExternalThreadExecuter>().Run(action);
        }

        private void ProcessLoad()
        {
            // Busy work of about 10^8 multiplications whose result is discarded; the int product
            // overflows and wraps, which does not matter here.
            var max = 10000;
            int factorial;
            for (int i = 0; i < max; i++)
            {
                factorial = 1;
                for (int j = 1; j < max; j++)
                {
                    factorial *= j;
                }
            }
        }
    }
}
