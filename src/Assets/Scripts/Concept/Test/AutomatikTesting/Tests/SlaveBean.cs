/*
 * ISlaveBean test component with three [Inject] fields, one of them an IProtoOne array. DoWork
 * returns a string naming this class, so a result shows which implementation ran.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{

    public class SlaveBean : MonoBehaviour, ISlaveBean
    {

        [Inject] 
        public InjectroContext context;

        [Inject]
        private IProtoOne[] prototypeBean;

        [Inject]
        private ITestBean testBeanOne;

        public string DoWork()
        {
            return "SlaveBean.DoWork";
        }
    }
}
