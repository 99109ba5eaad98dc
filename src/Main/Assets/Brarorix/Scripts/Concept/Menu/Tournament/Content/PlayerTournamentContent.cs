/*
 * A serializable per-player tournament record keyed by stage ID. It holds a score for each stage,
 * a place for each stage and a list of completed stages. The getters use TryGetValue, so a stage
 * with no entry reads as 0. The setters either add or overwrite an entry, and MoveDown shifts a
 * place by an offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarorix.Concept.Menu.Tournament
{
    [Serializable]
    public class PlayerTournamentContent
    {
        public string NickName;
        public bool IsLocal;

        public Dictionary<int, int> TournamentStageScores = new Dictionary<int, int>();
        public List<int> CompletedTournamentStages = new List<int>();
        public Dictionary<int, int> PlaceInTournament = new Dictionary<int, int>();

        public void SetTournamentStagePlace(int tournamentStageID, int place)
        {
            // Whether or not the key existed, the stage ends up mapped to the given place.
            if (!PlaceInTournament.ContainsKey(tournamentStageID))
            {
                PlaceInTournament.Add(tournamentStageID, place);
            }

            PlaceInTournament[tournamentStageID] = place;
        }

        public int GetTournamentPlace(int tournamentStageID)
        {
            int currentPlace;
            // A missing stage leaves currentPlace at its default, so 0 means no place is recorded.
            PlaceInTournament.TryGetValue(tournamentStageID, out currentPlace);
            return currentPlace;
        }

        public void MoveDown(int tournamentStageID, int movedownRange)
        {
            int currentPlace = GetTournamentPlace(tournamentStageID);
            // Place 3 moved by 2 becomes 5. An unrecorded stage starts from 0, so moving it by 2
            // gives 2.
            currentPlace += movedownRange; //Actual place maybe bigger then count
            SetTournamentStagePlace(tournamentStageID, currentPlace);
        }

        public int GetTournamentScore(int tournamentStageID)
        {
            int score = 0;
            TournamentStageScores.TryGetValue(tournamentStageID, out score);
            return score;
        }

        /// <summary>
        /// Stores the value, replacing any earlier score for the stage.
        /// </summary>
        public void SetTournamentScore(int tournamentStageID, int value)
        {
            if (!TournamentStageScores.ContainsKey(tournamentStageID))
            {
                TournamentStageScores.Add(tournamentStageID, 0);
            }

            TournamentStageScores[tournamentStageID] = value;
        }

        public bool StageIsCompleted(int tournamentStageID)
        {
            return CompletedTournamentStages.Contains(tournamentStageID);
        }

        /// <summary>
        /// The check keeps the list free of duplicates, so each stage is listed at most once.
        /// </summary>
        public void AddCompletedStage(int tournamentStageID)
        {
            if (!CompletedTournamentStages.Contains(tournamentStageID))
            {
                CompletedTournamentStages.Add(tournamentStageID);
            }
        }
    }
}
