/*
 * Prototype test bean with two injected dependencies. It counts how many times PreReturned is
 * called, and its DoWork returns a fixed string.
 */
using UnityEngine;
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test
{
    public class PrototypeBean : AbstractPrototypeBean  
        ,IProtoOne
        ,IPreReturned
    {
        [Inject] public IHierarchyBean HierarchyBean;
        [Inject] public PrototypeBean2 beanOnInactiveGameObject;

        /// <summary>
        /// Starts at 0 for each instance and goes up by one for each PreReturned call; this class
        /// never resets it.
        /// </summary>
        public int PreReturnedInvokeCount = 0;

        public override string DoWork()
        {
            return "PrototypeBean.DoWork";
        }

        public void PreReturned()
        {
            PreReturnedInvokeCount++;
        }
    }

    /// <summary>
    /// Abstract base that marks subclasses as IBean and requires them to implement DoWork.
    /// </summary>
    public abstract class AbstractPrototypeBean : MonoBehaviour, IBean
    {
        public abstract string DoWork();
    }
}
