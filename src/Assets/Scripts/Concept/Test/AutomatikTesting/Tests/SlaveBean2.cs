/*
 * Same fields as SlaveBean except the context field. DoWork returns its own class-specific string,
 * so implementations can be told apart.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{

    public class SlaveBean2 : MonoBehaviour, ISlaveBean
    {

        [Inject] 
        private IProtoOne[] prototypeBean;

        [Inject]
        private ITestBean testBeanOne;

        public string DoWork()
        {
            return "SlaveBean2.DoWork";
        }
    }
}
