/*
 * Tests that a bean registered through MakeBeanKnowALoss is told when a bean it watches is lost.
 * The listener is a KnowALossBean, which forwards each call to a substituted IKnowALossProcessor.
 * Each test first builds a chain: a singleton KnowALossBean, then a PrototypeBean created from it,
 * then a SlaveBean created from that prototype. It then returns the middle prototype and checks
 * which loss calls reached the substitute.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using NSubstitute;
using NUnit.Framework;
using UnityEngine.TestTools;

namespace Brarorix.Injectro.Test.Integration.KnowALoss
{
    public class KnowALossTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "KnowALossTestScene";
        
        [UnityTest]
        public IEnumerator Singleton_know_for_Slave_bean_on_master_bean_return()
        {
            IKnowALossProcessor processor;
            // Yielding the returned enumerator waits for the scene to load, and by then the
            // processor substitute is already in the mock registry.
            yield return InitSceneAndMocks(out processor);

            var testBean = context.GetBean<KnowALossBean>((IBean) null);
            var protoOne = context.CreatePrototype<PrototypeBean>(testBean, null);
            var slaveBean = context.CreatePrototype<SlaveBean>(protoOne, null);

            // The GameObject is read before the return so the assertion can compare against the
            // object the bean owned at registration time.
            var slaveGameObject = context.GetOwnGameObject(slaveBean);

            context.MakeBeanKnowALoss(testBean, slaveBean);
            
            context.ReturnBean(protoOne);
            
            // A second create-and-return cycle with a slave that was never registered; Received(1)
            // then requires that the first pair was reported exactly once in total.
            protoOne = context.CreatePrototype<PrototypeBean>(testBean, null);
            context.CreatePrototype<SlaveBean>(protoOne, null);
            context.ReturnBean(protoOne);
            
            processor.Received(1).KnowALoss(slaveGameObject, slaveBean);

            yield return null;
        }
        
        [UnityTest]
        public IEnumerator Singleton_know_for_Slave_and_Master_beans_return()
        {
            IKnowALossProcessor processor;
            yield return InitSceneAndMocks(out processor);

            var testBean = context.GetBean<KnowALossBean>((IBean) null);
            var protoOne = context.CreatePrototype<PrototypeBean>(testBean, null);
            var slaveBean = context.CreatePrototype<SlaveBean>(protoOne, null);

            var slaveGameObject = context.GetOwnGameObject(slaveBean);
            var protoOneGameObject = context.GetOwnGameObject(protoOne);

            context.MakeBeanKnowALoss(testBean, slaveBean);
            // Both the child and the prototype itself are watched, so returning protoOne is
            // expected to report each of them once.
            context.MakeBeanKnowALoss(testBean, protoOne);
            
            context.ReturnBean(protoOne);
            
            processor.Received(1).KnowALoss(slaveGameObject, slaveBean);
            processor.Received(1).KnowALoss(protoOneGameObject, protoOne);

            yield return null;
        }
        
        
        [UnityTest]
        public IEnumerator Not_known_by_removed_prototype_bean()
        {
            IKnowALossProcessor processor;
            yield return InitSceneAndMocks(out processor);

            var testBean = context.GetBean<KnowALossBean>((IBean) null);
            var protoOne = context.CreatePrototype<PrototypeBean>(testBean, null);
            var slaveBean = context.CreatePrototype<SlaveBean>(protoOne, null);

            // Here the listener is itself a prototype, and it is returned before protoOne, so no
            // loss call at all may arrive for any arguments.
            var protoTwo = context.CreatePrototype<KnowALossProto>(testBean, null);
            context.MakeBeanKnowALoss(protoTwo, slaveBean);
            
            context.ReturnBean(protoTwo);
            context.ReturnBean(protoOne);

            processor.DidNotReceive().KnowALoss(Arg.Any<UnityEngine.GameObject>(), Arg.Any<IBean>());

            yield return null;
        }



        /// <summary>
        /// This is not an iterator, because C# forbids out parameters in iterator methods, so the
        /// body runs at once and hands back LoadScene's enumerator. The substitutes are added
        /// before that enumerator runs, so they are in place when the scene resolves.
        /// </summary>
        private IEnumerator InitSceneAndMocks(out IKnowALossProcessor processor)
        {
            processor = Substitute.For<IKnowALossProcessor>();
            
            Mocks.Add<IKnowALossProcessor>(processor);
            Mocks.Add<IHierarchyBean>(Substitute.For<IHierarchyBean>());
            Mocks.Add<PrototypeBean2>(Substitute.For<PrototypeBean2>());
            Mocks.Add<ITestBean>(Substitute.For<ITestBean>());

            return LoadScene();
        }
    }
}
