/*
 * Renderer controller that forwards emit, play and stop to one serialized ParticleSystem; the
 * VFXParameters argument is ignored, and Emit releases exactly one particle.
 */
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    public class SimplePSController : BaseVFXRendererController
    {
        [SerializeField]
        private ParticleSystem ParticleSystem;

        public override void Emit(VFXParameters p)
        {
            ParticleSystem.Emit(1);
        }

        public override void Play(VFXParameters p)
        {
            ParticleSystem.Play();
        }

        public override void Stop()
        {
            ParticleSystem.Stop();
        }
    }
}
