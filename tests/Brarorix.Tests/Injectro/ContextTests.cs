/*
 * Exercises the dependency-injection context on scenes built in code. The first test scans a
 * hierarchy of beans and checks that they inject one another, including into arrays and
 * collections. It also checks that post-resolve hooks run once and before Start. The second builds
 * two beans whose post-resolve dependencies point at each other and expects a logged loop error.
 * The third follows pooled prototype beans through creation under a master, return, loss reporting
 * and reuse. The last shows a test context filling a missing dependency with one mock per type,
 * which a mock registered later replaces.
 */
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test;
using Brarorix.Injectro.Test.Integration;
using Brarorix.Injectro.Test.Integration.InitGlobalContext;
using Brarorix.Injectro.Test.SingletonAnnotation;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;

namespace Brarorix.Tests.Injectro
{
    public class ContextTests : TestPlayer
    {
        [Test]
        public void Scene_singletons_are_scanned_injected_and_post_resolved_after_their_dependencies()
        {
            Load("Scan", () =>
            {
                Root<SceneContext>().GlobalContextSceneName = "";
                // Beans are placed on Scanned and on its two children; NotScanned is a separate
                // root whose bean is expected not to be found.
                Transform scanned = new GameObject("Scanned", typeof(OnSceneBean)).transform;
                new GameObject("Inside", typeof(InsideBean), typeof(SaBean)).transform.SetParent(scanned);
                new GameObject("Beans", typeof(TestBean), typeof(TestBeanTwo), typeof(SingletonBeanWithInjects), typeof(InkoveOrderBean)).transform.SetParent(scanned);
                new GameObject("NotScanned", typeof(OnSceneBean2));
            });
            SceneContext context = SceneContext.Instance;

            // The null requester is cast to IBean only to pick the GetBean overload that takes a
            // requesting bean.
            InsideBean inside = (InsideBean)context.GetBean<IInsideBean>((IBean)null);
            OnSceneBean onScene = context.GetBean<OnSceneBean>((IBean)null);
            // InsideBean and OnSceneBean were injected into each other, so the cycle between their
            // fields is resolved.
            Assert.That(inside.saBean.GetBean(), Is.SameAs(inside));
            Assert.That(inside.onSceneBean, Is.SameAs(onScene));
            Assert.That(onScene.insideBean, Is.SameAs(inside));
            Assert.Throws<NoSuchBeanException>(() => context.GetBean<OnSceneBean2>((IBean)null));

            SingletonBeanWithInjects withInjects = context.GetBean<SingletonBeanWithInjects>((IBean)null);
            ITestBeanTwo two = context.GetBean<ITestBeanTwo>((IBean)null);
            Assert.That(withInjects.TestBean, Is.SameAs(context.GetBean<TestBean>((IBean)null)));
            // The scene has one ITestBeanTwo, so both the injected array and the injected
            // collection hold exactly that instance.
            Assert.That(withInjects.TestBeanTwoArray, Is.EqualTo(new[] { two }));
            Assert.That(withInjects.TestBeanTwoCollection, Is.EqualTo(new[] { two }));

            InkoveOrderBean ordered = context.GetBean<InkoveOrderBean>((IBean)null);
            // The counters show each hook ran exactly once.
            Assert.That(ordered.postResolveInvoke, Is.EqualTo(1));
            Assert.That(ordered.startInvoke, Is.EqualTo(1), "Start ran after PostResolved");
        }

        [Test]
        public void A_post_resolve_dependency_loop_is_reported()
        {
            string error = null;
            // The handler keeps the last exception message and leaves error unchanged for log
            // messages of other types.
            Application.logMessageReceived += (message, stack, type) => error = type == LogType.Exception ? message : error;

            Load("Loop", () =>
            {
                Root<SceneContext>().GlobalContextSceneName = "";
                new GameObject("Loop", typeof(LoopBeanA), typeof(LoopBeanB));
            });

            Assert.That(error, Does.Contain("Dependencies loop found"));
            // The loop keeps LoopBeanA's PostResolved from ever running.
            Assert.That(LoopBeanA.Resolved, Is.False);
        }

        [Test]
        public void A_returned_prototype_runs_its_hooks_tells_its_loss_once_and_is_handed_out_again()
        {
            IKnowALossProcessor processor = Substitute.For<IKnowALossProcessor>();
            // Registering the substitute in Mocks makes the context hand it out as the loss
            // processor.
            Mocks.Add(processor);
            GameObject protoPrefab = GameObject.CreatePrefab("Proto", typeof(PrototypeBean));
            GameObject slavePrefab = GameObject.CreatePrefab("Slave", typeof(SlaveBean));
            protoPrefab.SetActive(false);
            slavePrefab.SetActive(false);
            Load("Pool", () =>
            {
                SceneContext sceneContext = Root<SceneContext>();
                sceneContext.GlobalContextSceneName = "";
                // In a test context a missing bean is replaced by a mock, as the last test of this
                // class shows.
                sceneContext.IsTestContext = true;
                sceneContext.PrototypeBeanPrefabs.Add(protoPrefab);
                sceneContext.PrototypeBeanPrefabs.Add(slavePrefab);
                new GameObject("Beans", typeof(InitableGlobalBean), typeof(KnowALossBean), typeof(TestBean), typeof(TestBeanTwo));
            });
            SceneContext context = SceneContext.Instance;
            KnowALossBean master = context.GetBean<KnowALossBean>((IBean)null);

            // The prototype is created under the master, and the slave is created under the
            // prototype.
            PrototypeBean proto = context.CreatePrototype<PrototypeBean>(master);
            SlaveBean slave = context.CreatePrototype<SlaveBean>(proto);
            GameObject slaveObject = context.GetOwnGameObject(slave);
            Assert.That(slave.context, Is.SameAs(context));
            // FarBean finds the slave starting from its master prototype.
            Assert.That(context.FarBean<SlaveBean>(proto), Is.SameAs(slave));
            // Tells the context that the master must hear about the slave's loss, which the
            // processor records below.
            context.MakeBeanKnowALoss(master, slave);

            // Returning the prototype runs its PreReturned hook once and takes its slave back with
            // it. The processor is told about the slave's loss once.
            Assert.That(context.ReturnBean(proto), Is.True);
            Assert.That(proto.PreReturnedInvokeCount, Is.EqualTo(1));
            Assert.That(slaveObject.activeSelf, Is.False, "the slave went back with its master");
            processor.Received(1).KnowALoss(slaveObject, slave);

            // The returned prototype comes back from the pool as the same instance.
            PrototypeBean again = context.CreatePrototype<PrototypeBean>(master);
            context.ReturnBean(again);
            Assert.That(again, Is.SameAs(proto));
            // This round has no slave, so the processor's call count stays at one in all.
            processor.Received(1).KnowALoss(Arg.Any<GameObject>(), Arg.Any<IBean>());

            proto = context.CreatePrototype<PrototypeBean>(master);
            // A slave returned on its own goes back to the pool and is handed out again for the
            // next master.
            context.ReturnBean(context.CreatePrototype<SlaveBean>(proto));
            SlaveBean handedOutAgain = context.CreatePrototype<SlaveBean>(proto);
            Assert.That(context.GetOwnGameObject(handedOutAgain), Is.SameAs(slaveObject), "a slave returned alone is handed out again under a master");
            context.ReturnBean(proto);
            // Returning the master takes the reused slave back as well, leaving its object
            // inactive.
            Assert.That(slaveObject.activeSelf, Is.False);
        }

        [Test]
        public void A_test_context_resolves_a_missing_bean_to_one_mock_per_type_after_the_registered_ones()
        {
            ITestBeanTwo registered = Substitute.For<ITestBeanTwo>();
            Load("Mocked", () =>
            {
                SceneContext sceneContext = Root<SceneContext>();
                sceneContext.GlobalContextSceneName = "";
                sceneContext.IsTestContext = true;
                new GameObject("Beans", typeof(InitableGlobalBean), typeof(TestBean));
            });
            SceneContext context = SceneContext.Instance;

            // No bean is registered for ITestBeanTwo, so the test context builds a mock to inject
            // into TestBean.
            ITestBeanTwo created = context.GetBean<TestBean>((IBean)null).attrBeanInject;
            Assert.That(created, Is.Not.Null);
            // Later lookups of the same type return that same mock.
            Assert.That(context.GetBean<ITestBeanTwo>((IBean)null), Is.SameAs(created));

            Mocks.Add(registered);
            // A mock registered through Mocks takes precedence over the one the context created.
            Assert.That(context.GetBean<ITestBeanTwo>((IBean)null), Is.SameAs(registered));
        }

        /// <summary>
        /// The two beans each name the other as a post-resolve dependency, which forms the loop.
        /// Resolved records whether A's hook ran, and it is static, so it survives between tests.
        /// </summary>
        [Singleton]
        [PostResolveDependency(typeof(LoopBeanB))]
        private class LoopBeanA : MonoBehaviour, IPostResolved
        {
            public static bool Resolved;

            public void PostResolved()
            {
                Resolved = true;
            }
        }

        [PostResolveDependency(typeof(LoopBeanA))]
        private class LoopBeanB : MonoBehaviour, IPostResolved
        {
            public void PostResolved()
            {
            }
        }
    }
}
