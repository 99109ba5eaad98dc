/*
 * Test bean that has a global bean and a singleton bean injected, and returns a fixed string from
 * DoWork.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{
    public class PrototypeBean3 : MonoBehaviour, IPrototypeBean3
    {
        [Inject] public IGlobalBean globalBean;
        [Inject] public ISingletonBean singletonBean;
        
        public string DoWork()
        {
            return "PrototypeBean3.DoWork";
        }
    }
}
