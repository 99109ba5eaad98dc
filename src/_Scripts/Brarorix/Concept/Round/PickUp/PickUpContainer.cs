/*
 * Bookkeeping for one dropped pick-up: its pooled object, type and indicator effect, plus the drop
 * time and delay that decide when it expires.
 */
using Brarorix.Concept.Common.VisualEffects;
using UnityEngine;

namespace Brarorix.Concept.Round.PickUp
{
    public class PickUpContainer
    {
        public VFXParameters IndicatorVFXParameters;
        public BasePickUpObject PickUpObject;
        public PickUpType PickUpType;
        public float AutoDestroyDelay;
        public float DropTime;

        /// <summary>
        /// For example, an object dropped at 10 s with a 5 s delay returns true from 15 s onward.
        /// </summary>
        public bool IsNeedDestroy()
        {
            return Time.time - DropTime >= AutoDestroyDelay;
        }
    }
}
