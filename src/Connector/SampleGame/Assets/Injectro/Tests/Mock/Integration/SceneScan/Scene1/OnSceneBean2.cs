/*
 * Same fields as OnSceneBean but without the Singleton attribute; SceneScanTest expects looking it
 * up to throw.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test.SingletonAnnotation
{
    public class OnSceneBean2 : MonoBehaviour, IOnSceneBean2
    {
        [Inject] public IInsideBean insideBean;
        [Inject] public ISaBean saBean;
    }
}
