/*
 * Carries visual effect parameters plus the Transform an effect should be attached to, and hands
 * that Transform's instance ID to the base VFXParameters so SimpleParentedEffect can reparent the
 * instance under it.
 */
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    public class ParentedVFXParameters : VFXParameters
    {
        public Transform Parent;

        public ParentedVFXParameters() : base()
        {

        }

        public ParentedVFXParameters(string type, Transform parent) : base(type, parent.GetInstanceID())
        {
            this.Parent = parent;
        }

        public void Set(string type, Transform parent)
        {
            // A null parent logs a warning and leaves the type, the ID and Parent unchanged.
            if (parent == null)
            {
                Debug.LogWarning("You are trying to set parented effect without any parent.");
                return;
            }

            Set(type, parent.GetInstanceID());
            this.Parent = parent;
        }
    }
}
