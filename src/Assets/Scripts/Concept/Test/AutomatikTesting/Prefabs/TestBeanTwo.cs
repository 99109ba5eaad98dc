/*
 * Test MonoBehaviour with a public prefab reference and an [Inject] field typed as its own
 * interface, ITestBeanTwo. DoWorkForTwo returns a fixed string.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{
    
    [PostResolveDependency()]
    public class TestBeanTwo : MonoBehaviour, ITestBeanTwo
    {
        public GameObject PrefabWithSlaveBean3;

        [Inject]
        public ITestBeanTwo attrBeanInject;

        public string DoWorkForTwo()
        {
            return "DoWorkForTwo";
        }

    }
}
