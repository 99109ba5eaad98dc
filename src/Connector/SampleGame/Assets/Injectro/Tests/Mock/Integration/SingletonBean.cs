/*
 * Singleton test bean that has a global bean injected and returns a fixed string from DoWork.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{
    public class SingletonBean : MonoBehaviour, ISingletonBean
    {
        [Inject] public IGlobalBean2 globalBean2;
        
        public string DoWork()
        {
            return "SingletonBean.DoWork";
        }
    }
}
