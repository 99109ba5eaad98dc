/*
 * Once its dependencies are resolved, calls DoWork on the single injected IMockedBean and on every
 * element of the injected array. With two mocks registered, this gives the call counts MocksTest
 * expects.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{
    [PostResolveDependency(typeof(IMockedBean))]
    public class MocksBeanTest : MonoBehaviour, IPostResolved, IBean
    {
        [Inject] IMockedBean mockedBean;
        [Inject] IMockedBean[] mockedBeans;

        public void PostResolved()
        {
            mockedBean.DoWork();
            // A null array would throw here.
            foreach (var mb in mockedBeans)
            {
                mb.DoWork();
            }
        }
    }
}
