/*
 * Boss animation states with explicit values 0 to 4.
 */
namespace Brarorix.Concept.Round.Boss
{
    public enum BossAnimationState
    {
        Idle = 000,
        Move = 001,
        Action = 002,
        Die = 003,
        Celebrate = 004
    }
}
