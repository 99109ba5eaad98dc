/*
 * A loss listener that passes each notification unchanged to its injected processor, so tests can
 * observe the calls on a substitute. KnowALossProto adds nothing; it only gives the listener a
 * separate type that can be created as a prototype.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test.Integration
{
    public class KnowALossBean : MonoBehaviour, IKnowALoss
    {
        [Inject] IKnowALossProcessor processor;

        public void KnowALoss(GameObject lossGameObject, IBean lossBean)
        {
            processor.KnowALoss(lossGameObject, lossBean);
        }
    }
    public class KnowALossProto : KnowALossBean
    {

    }
}
