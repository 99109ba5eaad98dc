/*
 * Parented effect asset: builds each instance through BaseVFX, then attaches its renderer under
 * the Transform given in ParentedVFXParameters.
 */
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    [CreateAssetMenu(menuName = "Visual Effects/Parented effect")]
    public class SimpleParentedEffect : BaseVFX
    {
        protected override VFXInstanceInfo CreateVFXInstance(VFXParameters incParameters)
        {
            // Any other parameter type throws WrongVFXParametersException carrying this effect's
            // type.
            if (!(incParameters is ParentedVFXParameters))
            {
                throw new WrongVFXParametersException(GetType());
            }

            ParentedVFXParameters par = incParameters as ParentedVFXParameters;
            VFXInstanceInfo info = base.CreateVFXInstance(incParameters);
            info.RendererController.gameObject.transform.parent = par.Parent;
            // Assigning transform.parent keeps the world position, so local position and rotation
            // are reset to sit exactly on the parent.
            info.RendererController.gameObject.transform.localPosition = Vector3.zero;
            info.RendererController.gameObject.transform.localRotation = Quaternion.identity;
            return info;
        }
    }
}
