/*
 * Checks the global context against scenes built in code. A scene names the global scene as its
 * global context, so loading it first loads the global scene. The global TestBeanTwo then gets
 * injected into the scene's TestBean. That global bean survives loading a second scene and is
 * injected there too. The second test runs work through the external thread executer. The work
 * runs on another thread and posts its result back through the main-thread executor, which runs it
 * during a frame on the main thread.
 */
using System.Threading;
using Brarorix.Concept.Global.ExternalThreadExecuter;
using Brarorix.Concept.Global.MainThread;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test;
using Brarorix.Injectro.Test.Integration.InitGlobalContext;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Tests.Injectro
{
    public class GlobalContextTests : TestPlayer
    {
        /// <summary>
        /// The first test registers this scene by name for other scenes to pull in, and the second
        /// test loads it directly.
        /// </summary>
        private const string GlobalScene = "GlobalTestScene";

        [Test]
        public void A_global_bean_is_loaded_first_survives_a_scene_load_and_is_injected_into_the_next_scene()
        {
            // The builder is only registered here; loading a scene that names GlobalScene as its
            // global scene loads it first.
            SceneManager.Register(GlobalScene, () =>
            {
                Root<GlobalContext>();
                new GameObject("Global", typeof(InitableGlobalBean), typeof(TestBeanTwo));
            });
            Load("First", SceneWithTestBean);
            TestBeanTwo global = GlobalContext.Instance.GetBean<TestBeanTwo>((IBean)null);
            // The scene's TestBean gets the global context's TestBeanTwo instance, not a copy of
            // its own.
            Assert.That(SceneContext.Instance.GetBean<TestBean>((IBean)null).attrBeanInject, Is.SameAs(global));
            Assert.That(SceneContext.Instance.GetBean<IInitiatorBean>((IBean)null).ReadyToWork(), Is.True);

            Load("Second", SceneWithTestBean);

            // The global bean still exists after the second scene load replaced the first.
            Assert.That((bool)global, Is.True);
            Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo("Second"));
            Assert.That(SceneContext.Instance.GetBean<TestBean>((IBean)null).attrBeanInject, Is.SameAs(global));
        }

        [Test]
        public void External_work_runs_off_the_main_thread_and_its_result_comes_back_on_the_main_thread()
        {
            Load(GlobalScene, () =>
            {
                Root<GlobalContext>().IsTestContext = true;
                new GameObject("Executers", typeof(MainThreadExecutor), typeof(ExternalThreadExecuter));
            });
            IMainThreadExecutor mainThread = GlobalContext.Instance.GetBean<IMainThreadExecutor>((IBean)null);
            int mainThreadId = Thread.CurrentThread.ManagedThreadId;
            int workThreadId = 0;
            int resultThreadId = 0;
            int frameOfResult = 0;

            GlobalContext.Instance.GetBean<IExternalThreadExecuter>((IBean)null).Run(info =>
            {
                workThreadId = Thread.CurrentThread.ManagedThreadId;
                mainThread.Run(() =>
                {
                    resultThreadId = Thread.CurrentThread.ManagedThreadId;
                    frameOfResult = Time.frameCount;
                });
            });
            // Up to 500 frames, each after a 2 ms sleep, give the worker time to post back. The
            // loop stops once frameOfResult is set, so 0 means the result never arrived.
            for (int i = 0; i < 500 && frameOfResult == 0; i++)
            {
                Thread.Sleep(2);
                EngineLoop.Frame();
            }

            // Zero means the work never ran; a value equal to the main thread's id means it ran
            // inline.
            Assert.That(workThreadId, Is.Not.EqualTo(0).And.Not.EqualTo(mainThreadId));
            Assert.That(resultThreadId, Is.EqualTo(mainThreadId));
            Assert.That(frameOfResult, Is.GreaterThan(0));
        }

        /// <summary>
        /// Builds an ordinary scene that names GlobalScene as its global context and holds the
        /// beans whose injection and readiness are checked.
        /// </summary>
        private static void SceneWithTestBean()
        {
            Root<SceneContext>().GlobalContextSceneName = GlobalScene;
            new GameObject("Beans", typeof(InitiatorBean), typeof(InitiatorLocalBean), typeof(TestBean));
        }
    }
}
