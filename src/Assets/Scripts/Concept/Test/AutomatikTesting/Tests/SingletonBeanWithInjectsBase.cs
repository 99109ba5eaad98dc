/*
 * Base MonoBehaviour bean whose virtual DoWork returns a placeholder string until a subclass
 * overrides it.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{

    public class SingletonBeanWithInjectsBase : MonoBehaviour, IBean
    {

        public virtual string DoWork()
        {
            return "To be overriden";
        }

    }
}
