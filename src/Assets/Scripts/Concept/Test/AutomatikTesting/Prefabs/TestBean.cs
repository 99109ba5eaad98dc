/*
 * Test MonoBehaviour that counts how often its PostResolved and KnowALoss methods run and returns
 * fixed strings from DoWork and DoWork2. A check can read the public counters and strings
 * directly.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{

    [PostResolveDependency()]
    public class TestBean : MonoBehaviour, ITestBean
    {

        [Inject] 
        public ITestBeanTwo attrBeanInject;

        /// <summary>
        /// Starts at 0 and rises by one per PostResolved call, so a value of 2 means it ran twice.
        /// </summary>
        public int PostResolvedCount = 0;

        public int KnowALossCall = 0;

        public void PostResolved()
        {
            ++PostResolvedCount;
        }

        /// <summary>
        /// Both arguments are ignored; only KnowALossCall changes.
        /// </summary>
        public void KnowALoss(GameObject lossGameObject, IBean lossBean)
        {
            ++KnowALossCall;
        }

        public string DoWork2()
        {
            return "DoWork2";
        }

        public string DoWork()
        {
            return "DoWork";
        }
    }
}
