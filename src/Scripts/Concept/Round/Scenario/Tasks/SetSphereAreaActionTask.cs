/*
 * One-shot task that sets a spherical area through the area manager. The sphere is centred on this
 * task's own transform position and uses the serialized radius.
 */
using Brarorix.Concept.Round.AvaliableArea;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class SetSphereAreaActionTask : BaseActionTask
    {
        [SerializeField]
        private float radius;

        public override void InitAction()
        {
            IAvaliableAreaManager avaliableAreaManager = Context.GetBean<IAvaliableAreaManager>();
            avaliableAreaManager.SetSphereArea(transform.position, radius);
        }
    }
}
