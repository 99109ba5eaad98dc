/*
 * One-shot task that sends the serialized invisible-wall type to the area manager, switching the
 * type of the spherical area.
 */
using Brarorix.Concept.Round.AvaliableArea;
using UnityEngine;


namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class SwapSphereAreaTypeActionTask : BaseActionTask
    {
        [SerializeField]
        private InvisibleWallType invisibleWallType;

        public override void InitAction()
        {
            IAvaliableAreaManager avaliableAreaManager = Context.GetBean<IAvaliableAreaManager>();
            avaliableAreaManager.SwapSphereAreaType(invisibleWallType);
        }
    }
}
