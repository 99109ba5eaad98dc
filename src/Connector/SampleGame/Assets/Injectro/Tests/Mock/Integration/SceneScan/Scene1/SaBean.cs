/*
 * Scene bean that holds its injected InsideBean privately and exposes it only through GetBean.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test.SingletonAnnotation
{
    public class SaBean : MonoBehaviour, ISaBean
    {
        [Inject] private IInsideBean insideBean;
        
        public IInsideBean GetBean()
        {
            return insideBean;
        }
    }
}
