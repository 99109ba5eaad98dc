/*
 * Emits, plays or stops a visual effect, each call described by one VFXParameters value.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    public interface IVFXManager : IBean
    {
        void EmitEffect(VFXParameters incParameters);
        void PlayEffect(VFXParameters incParameters);
        void StopEffect(VFXParameters incParameters);
        
    }
}
