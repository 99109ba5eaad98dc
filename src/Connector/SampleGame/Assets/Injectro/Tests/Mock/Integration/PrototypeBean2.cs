/*
 * Test bean that counts the calls it receives, as both a loss listener and a post-resolve target.
 * KnowALossTest registers a substitute of this class as a mock.
 */
using UnityEngine;
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test
{
    [PostResolveDependency()]
    public class PrototypeBean2 : MonoBehaviour
        ,IKnowALoss
        ,IPostResolved
    {
        /// <summary>
        /// Both counters start at 0 and rise by one for each call; this class never resets them.
        /// </summary>
        public int PostResolvedInvokeCount = 0;
        public int KnowALossCall = 0;
        
        public void KnowALoss(GameObject lossGameObject, IBean lossBean)
        {
            KnowALossCall++;
        }

        /// <summary>
        /// Intentionally does nothing, so calls to it have no side effects.
        /// </summary>
        public void DoWork()
        {
        }
        
        public void PostResolved()
        {
            PostResolvedInvokeCount++;
        }
    }
}
