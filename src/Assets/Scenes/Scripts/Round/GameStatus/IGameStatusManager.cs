/*
 * Gameplay-events bean that reports round totals of kills, headshots and collected money.
 */
using Brarorix.Concept.Round.Scenario;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.GameStatus
{
    public interface IGameStatusManager : IGameplayEvents, IBean
    {
        int GetKillCount();

        int GetHeadshotCount();

        int GetCollectedMoneyCount();
    }
}
