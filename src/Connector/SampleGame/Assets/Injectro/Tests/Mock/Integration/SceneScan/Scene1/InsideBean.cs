/*
 * Scene bean whose public fields receive the SaBean and OnSceneBean instances, so SceneScanTest
 * can check them.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test.SingletonAnnotation
{
    public class InsideBean : MonoBehaviour, IInsideBean
    {
        [Inject] public ISaBean saBean;
        [Inject] public IOnSceneBean onSceneBean;
    }
}
