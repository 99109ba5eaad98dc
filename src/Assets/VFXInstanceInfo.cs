/*
 * Pairs a pooled renderer with the game time it goes back to the pool.
 */
namespace Brarorix.Concept.Common.VisualEffects
{
    public class VFXInstanceInfo
    {
        public BaseVFXRendererController RendererController;
        public float ReturnTime;
    }
}
