using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    /// <summary>
    /// The renderer of one instance of an effect (particles, a tracer line...), driven by its BaseVFX.
    /// </summary>
    public abstract class BaseVFXRendererController : MonoBehaviour
    {
        public abstract void Emit(VFXParameters p);

        public abstract void Play(VFXParameters p);

        public abstract void Stop();
    }
}
