/*
 * Effect parameters for one UI element: the instance ID is the target RectTransform's instance ID,
 * so each target reuses one effect instance.
 */
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    public class BaseUIVFXParameters : VFXParameters
    {
        public RectTransform Target;
        public Vector3 ViewPosition;

        public BaseUIVFXParameters(string type, RectTransform target, Vector3 viewPosition) : base(type, target.GetInstanceID())
        {
            Target = target;
            ViewPosition = viewPosition;
        }
    }
}
