/*
 * Marked Singleton; it injects InsideBean and SaBean while they inject it back, forming a cycle.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test.SingletonAnnotation
{
    [Singleton]
    public class OnSceneBean : MonoBehaviour, IOnSceneBean
    {
        [Inject] public IInsideBean insideBean;
        [Inject] public ISaBean saBean;
    }
}
