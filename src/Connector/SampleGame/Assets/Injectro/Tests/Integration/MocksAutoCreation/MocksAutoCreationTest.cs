/*
 * Registers only a calculator substitute, then drives the scene's initiator through two pulls and
 * an undo. No IPoolManager is registered here, so for the test to pass those calls must not throw
 * with whatever the context supplies.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using NSubstitute;
using NUnit.Framework;
using UnityEngine.TestTools;

namespace Brarorix.Injectro.Test.Integration.MocksAutoCreationTest
{
    public class MocksAutoCreationTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "MocksAutoCreationTestScene";

        [UnityTest]
        public IEnumerator Test_mocks_works_properly()
        {
            var mockCalculator = Substitute.For<IMockCalculator>();
            // ReturnsForAnyArgs makes every Add call return 10. Add(10, 5) yielding 10 therefore
            // proves the injected calculator is this substitute.
            mockCalculator.Add(1, 1).ReturnsForAnyArgs(10);
            Mocks.Add<IMockCalculator>(mockCalculator);
            
            yield return LoadScene();

            var mocksCreationInitiator = context.GetBean<ITestMocksCreationInitiator>((IBean) null);
            mocksCreationInitiator.CreateObject("String 1");
            mocksCreationInitiator.CreateObject("String 2");

            mocksCreationInitiator.UndoAll();
            
            Assert.That(mocksCreationInitiator.Calculator.Add(10, 5), Is.EqualTo(10));
            
            yield return null;
        }
    }
}
