/*
 * Tournament bean: records a completed mission's MissionReward for a tournament id, returns that
 * tournament's table and the main player's entry, and says whether it is completed or available.
 */
using Brarorix.Concept.Menu.Result;
using Brarorix.Injectro.Core;
using System.Collections.Generic;

namespace Brarorix.Concept.Menu.Tournament
{
    public interface ITournamentManager : IBean
    {
        void TournamentMissionCompleted(MissionReward missionInfo, int tournamentID);

        List<PlayerTournamentContent> GetTournamentTable(int tournamentID);

        PlayerTournamentContent GetMainPlayerTournamentContent();

        bool TournamentIsCompleted(int tournamentID);

        bool IsTournamentAvilable(int tournamentID);
    }
}
