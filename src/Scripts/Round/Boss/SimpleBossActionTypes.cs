/*
 * Boss action ids; None is -1, so the real actions start at 0.
 */
namespace Brarorix.Concept.Round.Boss
{
    public enum SimpleBossActionTypes
    {
        None = -1,
        MeleeAttak = 000,
        SummonMinions = 001
    }
}
