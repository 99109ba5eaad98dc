/*
 * Declares a bean whose KnowALoss takes the lost game object and bean.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test.Integration
{
    public interface IKnowALossProcessor : IBean
    {
        void KnowALoss(UnityEngine.GameObject lossGameObject, IBean lossBean);
    }
}
