/*
 * Registers two IMockedBean substitutes before loading the scene. The expected counts (two calls
 * to the first, one to the second) mean the single-instance injection gets the first mock, while a
 * collection injection gets both.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using NSubstitute;
using UnityEngine.TestTools;

namespace Brarorix.Injectro.Test.Integration.Mocking
{
    public class MocksTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "MocksTestScene";

        [UnityTest]
        public IEnumerator Inject_mocks()
        {
            var mockedBean = Substitute.For<IMockedBean>();
            var mockedBean2 = Substitute.For<IMockedBean>();
            Mocks.Add<IMockedBean>(mockedBean);
            Mocks.Add<IMockedBean>(mockedBean2);

            yield return LoadScene();
            
            mockedBean.Received(2).DoWork();
            mockedBean2.Received(1).DoWork();
            
            yield return null;
        }
    }
}
