/*
 * Simulates a tournament leaderboard around the local player. It stores the player's score, place
 * and completed stages, derives a place from each stage's place-to-score table, and generates fake
 * rival rows that are saved through the preference manager so they stay stable between calls. On
 * startup PostResolved loads the player record and then lets the player's place on completed
 * stages drift down with elapsed days. TournamentMissionCompleted runs the main flow: record the
 * mission total, compute the place, pay the reward tier, mark the stage completed and save.
 * GetTournamentTable returns a fixed top ten for unplayed stages, and once a stage is completed it
 * returns ten neighbouring rows plus the player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Concept.Menu.Options;
using Brarorix.Concept.Menu.Reward;
using Brarorix.Concept.Menu.Result;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Tournament
{
    /// <summary>
    /// Player progress lives in mainPlayerTournamentContent and is written back under
    /// "PlayerTournamentInfoKey". Most methods below read that field, so it must be loaded before
    /// they run.
    /// </summary>
    [Singleton, PostResolveDependency(typeof(IPreferenceManager))]
    public class TournamentManager : MonoBehaviour, IPostResolved, ITournamentManager
    {
        [Inject]
        private IGoodsManager goodsManager;

        [Inject]
        private IPreferenceManager preferenceManager;

        [Inject]
        private IRewardView rewardView;

        [Inject]
        private ITimeManager timeManager;

        [SerializeField]
        private TournamentDataBase dataBase;

        private PlayerTournamentContent mainPlayerTournamentContent;
        private List<TournamentContent> availableTournamentStages;

        /// <summary>
        /// Shared fallback passed to both fake-table loads when nothing has been saved yet.
        /// </summary>
        private readonly Dictionary<int, List<PlayerTournamentContent>> defaultPlayerTournamentContentsValue =
            new Dictionary<int, List<PlayerTournamentContent>>();

        /// <summary>
        /// Holds the last neighbourhood table that GetTournamentTable built for a completed stage.
        /// </summary>
        private Dictionary<int, List<PlayerTournamentContent>> thousandTop;

        /// <summary>
        /// Number of rival rows generated for a neighbourhood table.
        /// </summary>
        private const int ShowedPlayersCount = 10;
        /// <summary>
        /// Score gap per place, used when a place has no following table entry to measure against.
        /// </summary>
        private const int DefaultScorePerPlace = 100;
        /// <summary>
        /// Starting score for first place when a stage has no place-to-score entries.
        /// </summary>
        private const int DefaultScoreForFirstPlace = 100000;

        /// <summary>
        /// The player record is loaded first because MoveDown reads its completed stages and
        /// places.
        /// </summary>
        public void PostResolved()
        {
            LoadMainPlayerTournamentInfo();
            InitAvailableTournamentStages();
            MoveDown();
        }

        public PlayerTournamentContent GetMainPlayerTournamentContent()
        {
            return mainPlayerTournamentContent;
        }

        public bool TournamentIsCompleted(int tournamentID)
        {
            return mainPlayerTournamentContent.StageIsCompleted(tournamentID);
        }

        /// <summary>
        /// True when the database has a stage with this ID, whether or not the player has played
        /// it.
        /// </summary>
        public bool IsTournamentAvilable(int tournamentID)
        {
            return
                dataBase.Tournaments.Find(item => item.TournamentStageID == tournamentID) !=
                null;
        }

        /// <summary>
        /// The steps run in a fixed order. The saved record is reloaded so the update starts from
        /// the saved state. The place must be computed before the reward tier is picked from it.
        /// The stage is marked completed only after rewarding, so a first completion gets
        /// FirstReward and later ones get SecondReward.
        /// </summary>
        public void TournamentMissionCompleted(MissionReward missionInfo, int tournamentID)
        {
            TournamentContent tournamentContent = dataBase.GetTournamentStageContentByID(tournamentID);
            LoadMainPlayerTournamentInfo();

            mainPlayerTournamentContent.SetTournamentScore(tournamentID, missionInfo.Total());

            CalculateTournamentPlace(tournamentContent);
            GiveRewardsToPlayer(tournamentContent);

            mainPlayerTournamentContent.AddCompletedStage(tournamentID);
            SaveMainPlayerTournamentInfo();

            // Recording the time restarts the daily drift that MoveDown applies to this stage.
            SaveLastTournamentTime(tournamentContent.TournamentStageID, GetNowTime());
        }

        /// <summary>
        /// Before completion the player is not in the list, which holds only the generated top ten.
        /// After completion the rows are rebuilt around the player's place, the player is appended,
        /// and all rows are sorted by place.
        /// </summary>
        public List<PlayerTournamentContent> GetTournamentTable(int tournamentID)
        {
            if (!mainPlayerTournamentContent.StageIsCompleted(tournamentID))
            {
                return GetTenTop(tournamentID)[tournamentID];
            }

            thousandTop = GetThousandTops(tournamentID);
            List<PlayerTournamentContent> tournamentTable = thousandTop[tournamentID];
            // Row generation skips the player's own place, so adding the player fills that gap.
            tournamentTable.Add(mainPlayerTournamentContent);
            tournamentTable = tournamentTable.OrderBy(item => item.GetTournamentPlace(tournamentID)).ToList();

            return tournamentTable;
        }

        private void InitAvailableTournamentStages()
        {
            availableTournamentStages = new List<TournamentContent>();
            foreach (TournamentContent dataContent in dataBase.Tournaments)
            {
                availableTournamentStages.Add(dataContent);
            }
        }

        /// <summary>
        /// Lets the player's place on each completed stage slip by a random number of places for
        /// every whole day since the stage time was last saved.
        /// </summary>
        private void MoveDown()
        {
            foreach (TournamentContent dataContent in dataBase.Tournaments)
            {
                int tournamentStageId = dataContent.TournamentStageID;
                int daysPast = GetNowTime().Subtract(GetLastTournamentTime(tournamentStageId)).Days;

                // Skips stages played less than a full day ago and stages never completed.
                if (daysPast <= 0 || !mainPlayerTournamentContent.StageIsCompleted(tournamentStageId))
                {
                    continue;
                }

                // Random.Range with integers excludes its upper bound. The drop is therefore
                // between half the days (at least one) and all of them; for 5 days it is Range(2,
                // 6), giving 2 to 5.
                mainPlayerTournamentContent.MoveDown(tournamentStageId,
                    UnityEngine.Random.Range(Mathf.Max(1, daysPast / 2), daysPast + 1));
                // Saving the current time means the same days are not counted again on the next
                // start.
                SaveLastTournamentTime(tournamentStageId, GetNowTime());
            }
        }

        /// <summary>
        /// Turns the player's stage score into a place by interpolating between the stage's
        /// place-to-score entries, which are expected to need less score as the place number grows.
        /// The local named scorePerPlace first holds a score gap and then the resulting place,
        /// which is stored on the player record.
        /// </summary>
        private void CalculateTournamentPlace(TournamentContent tournamentContent)
        {
            int tournamentID = tournamentContent.TournamentStageID;
            int mainPlayerScore = mainPlayerTournamentContent.GetTournamentScore(tournamentContent.TournamentStageID);

            int scorePerPlace = int.MaxValue;

            int indexOfNearestUpperBound = -1;

            // Sorting reassigns the list on the database entry itself, so the stage stays sorted
            // by place for later calls.
            tournamentContent.PlacePerScore =
                tournamentContent.PlacePerScore.OrderBy(item => item.Place).ToList();
            for (int i = 0; i < tournamentContent.PlacePerScore.Count; i++)
            {
                TournamentContent.PlacePerScoreContent placePerScore = tournamentContent.PlacePerScore[i];
                // Finds the best-placed entry whose required score the player reaches.
                if (placePerScore.RequiredScore <= mainPlayerScore)
                {
                    indexOfNearestUpperBound = i;
                    break;
                }
            }

            // Example with entries (1, 10000), (100, 5000), (1000, 1000) and a score of 3000. The
            // match is index 2, the gap is (5000 - 1000) / (1000 - 100) = 4 points per place, and
            // the place is 100 + (5000 - 3000) / 4 = 600.
            if (indexOfNearestUpperBound > 0)
            {
                int scorePerStage =
                    tournamentContent.PlacePerScore[indexOfNearestUpperBound - 1].RequiredScore -
                    tournamentContent.PlacePerScore[indexOfNearestUpperBound].RequiredScore;
                int stagesCount = tournamentContent.PlacePerScore[indexOfNearestUpperBound].Place -
                                  tournamentContent.PlacePerScore[indexOfNearestUpperBound - 1].Place;
                scorePerPlace = Mathf.Max(1, scorePerStage / stagesCount);

                scorePerPlace = tournamentContent.PlacePerScore[indexOfNearestUpperBound - 1].Place +
                                (tournamentContent.PlacePerScore[indexOfNearestUpperBound - 1].RequiredScore -
                                 mainPlayerScore) /
                                scorePerPlace;
            }
            else if (indexOfNearestUpperBound < 0)
            {
                // For a score below every entry, the place is random from the last entry's place
                // up to, but excluding, twice that place.
                int lastStagePlace = tournamentContent.PlacePerScore.Last().Place;
                scorePerPlace = UnityEngine.Random.Range(lastStagePlace, lastStagePlace * 2);
            }
            else if (indexOfNearestUpperBound == 0)
            {
                // For a score that reaches the top entry, the numerator below is zero or negative.
                // Whenever the divisor is positive, the clamp after this block therefore makes the
                // place 1.
                scorePerPlace = tournamentContent.PlacePerScore[indexOfNearestUpperBound].RequiredScore /
                                tournamentContent.PlacePerScore[indexOfNearestUpperBound].Place;
                scorePerPlace = (tournamentContent.PlacePerScore[indexOfNearestUpperBound].RequiredScore -
                                 mainPlayerScore) /
                                scorePerPlace;
            }

            // Places start at 1, so any zero or negative result is raised to 1.
            scorePerPlace = Mathf.Max(1, scorePerPlace);
            mainPlayerTournamentContent.SetTournamentStagePlace(tournamentID, scorePerPlace);
        }

        /// <summary>
        /// Returns the score gap per place near the given place. It uses the first entry whose
        /// place number is at least the given place and the entry after it. With the entries above,
        /// place 50 matches (100, 5000) and gives (5000 - 1000) / (1000 - 100) = 4. A place past
        /// the last entry, or one that matches only the last entry, gives DefaultScorePerPlace.
        /// </summary>
        private int GetScorePerPlace(int place, int tournamentID)
        {
            TournamentContent tournamentContent = dataBase.GetTournamentStageContentByID(tournamentID);
            int indexOfNearestUpperBound = -1;
            int scorePerPlace = DefaultScorePerPlace;

            tournamentContent.PlacePerScore =
                tournamentContent.PlacePerScore.OrderBy(item => item.Place).ToList();
            for (int i = 0; i < tournamentContent.PlacePerScore.Count; i++)
            {
                TournamentContent.PlacePerScoreContent placePerScore = tournamentContent.PlacePerScore[i];

                if (placePerScore.Place >= place)
                {
                    indexOfNearestUpperBound = i;
                    break;
                }
            }

            if (indexOfNearestUpperBound >= 0 &&
                indexOfNearestUpperBound + 1 < tournamentContent.PlacePerScore.Count)
            {
                int scorePerStage = tournamentContent.PlacePerScore[indexOfNearestUpperBound].RequiredScore -
                                    tournamentContent.PlacePerScore[indexOfNearestUpperBound + 1].RequiredScore;
                int stagesCount = tournamentContent.PlacePerScore[indexOfNearestUpperBound + 1].Place -
                                  tournamentContent.PlacePerScore[indexOfNearestUpperBound].Place;
                scorePerPlace = scorePerStage / stagesCount;
            }

            return scorePerPlace;
        }

        /// <summary>
        /// Builds the ten rival rows shown around a completed player's place and saves them under
        /// "FakeThousandTopKey". Names saved earlier for a place are reused, so a rival keeps the
        /// same place between calls even though scores are regenerated.
        /// </summary>
        private Dictionary<int, List<PlayerTournamentContent>> GetThousandTops(int tournamentID)
        {
            Dictionary<int, List<PlayerTournamentContent>> result;
            List<PlayerTournamentContent> tenTop =
                GetTenTop(tournamentID)[tournamentID];
            Dictionary<int, PlayerTournamentContent> mainTop = new Dictionary<int, PlayerTournamentContent>();

            result = preferenceManager.LoadValue("FakeThousandTopKey",
                defaultPlayerTournamentContentsValue);

            if (!result.ContainsKey(tournamentID))
            {
                result.Add(tournamentID, new List<PlayerTournamentContent>());
            }

            // Indexes the previous rows by place; Dictionary.Add needs each saved place to be
            // distinct.
            foreach (PlayerTournamentContent playerTournamentContent in result[tournamentID])
            {
                mainTop.Add(playerTournamentContent.GetTournamentPlace(tournamentID), playerTournamentContent);
            }

            int currentTournamentPlace = mainPlayerTournamentContent.GetTournamentPlace(tournamentID);
            int currentScore = mainPlayerTournamentContent.GetTournamentScore(tournamentID);
            result[tournamentID] = new List<PlayerTournamentContent>();

            int maxScoreDif = GetScorePerPlace(currentTournamentPlace, tournamentID);
            // Rows start up to five places above the player, or at place 1. For place 600 with a
            // gap of 4, the first row is place 595. It starts 4 * 6 points above the player's
            // score, less a random 1 to 3, which leaves room for five rows to lose up to 4 points
            // each.
            int nextPlace = currentTournamentPlace <= 5 ? 1 : currentTournamentPlace - 5;
            int currentStartScore = currentScore + maxScoreDif * (currentTournamentPlace - nextPlace + 1) -
                                    UnityEngine.Random.Range(1, maxScoreDif);
            string[] cleanNames = dataBase.GetRandomNames(ShowedPlayersCount);

            for (int i = 0; i < ShowedPlayersCount; i++)
            {
                // When generation reaches the player's place, that place is skipped and scores
                // restart just below the player's, so the rows after it stay lower.
                if (nextPlace == currentTournamentPlace)
                {
                    nextPlace++;
                    currentStartScore = currentScore - UnityEngine.Random.Range(1, maxScoreDif);
                }

                string nickName = cleanNames[i];
                // Rows inside the top ten take names from the saved top ten, by row index.
                if (nextPlace < ShowedPlayersCount)
                {
                    nickName = tenTop[i].NickName;
                }

                // A name saved earlier for this exact place wins over both other sources.
                if (mainTop.ContainsKey(nextPlace))
                {
                    nickName = mainTop[nextPlace].NickName;
                }

                PlayerTournamentContent top = new PlayerTournamentContent
                {
                    NickName = nickName
                };
                top.SetTournamentStagePlace(tournamentID, nextPlace);
                top.SetTournamentScore(tournamentID, currentStartScore);
                top.AddCompletedStage(tournamentID);

                result[tournamentID].Add(top);

                nextPlace++;
                // Each following row loses between 0 and maxScoreDif points, so scores never rise
                // down the table.
                currentStartScore -= UnityEngine.Random.Range(0, maxScoreDif + 1);
            }

            preferenceManager.SaveValue("FakeThousandTopKey", result);

            return result;
        }

        /// <summary>
        /// Returns the saved fake top ten, creating rows for this stage only the first time it is
        /// asked for. Scores start at the first-place entry's required score, or
        /// DefaultScoreForFirstPlace. Each row, including the first, loses a random 0 to
        /// scorePerPlace points, and names and scores stay fixed once saved.
        /// </summary>
        private Dictionary<int, List<PlayerTournamentContent>> GetTenTop(int tournamentID)
        {
            Dictionary<int, List<PlayerTournamentContent>> result =
                preferenceManager.LoadValue("FakeTenTopKey",
                    defaultPlayerTournamentContentsValue);
            int scorePerPlace = GetScorePerPlace(1, tournamentID);
            TournamentContent.PlacePerScoreContent placePerScore = dataBase.GetTournamentStageContentByID(tournamentID).PlacePerScore
                .OrderBy(item => item.Place).FirstOrDefault();
            int currentScore = placePerScore == null ? DefaultScoreForFirstPlace : placePerScore.RequiredScore;

            if (!result.ContainsKey(tournamentID))
            {
                result.Add(tournamentID, new List<PlayerTournamentContent>());
                string[] tenTopNickNames = dataBase.GetRandomTenTopNickNames();

                for (int i = 0; i < tenTopNickNames.Length; i++)
                {
                    currentScore -= UnityEngine.Random.Range(0, scorePerPlace + 1);

                    PlayerTournamentContent playerTournamentContent = new PlayerTournamentContent
                    {
                        NickName = tenTopNickNames[i]
                    };
                    playerTournamentContent.SetTournamentStagePlace(tournamentID, i + 1);
                    playerTournamentContent.AddCompletedStage(tournamentID);
                    playerTournamentContent.SetTournamentScore(tournamentID, currentScore);
                    result[tournamentID].Add(playerTournamentContent);
                }
            }

            preferenceManager.SaveValue("FakeTenTopKey", result);

            return result;
        }

        /// <summary>
        /// Returns default(DateTime) when no time has been saved for the stage, because TryGetValue
        /// leaves the out value at its default.
        /// </summary>
        private DateTime GetLastTournamentTime(int tournamentStageID)
        {
            DateTime result;
            Dictionary<int, DateTime> saveDictionary = preferenceManager.LoadValue("LastTournamentPlayTimeKey",
                new Dictionary<int, DateTime>());
            saveDictionary.TryGetValue(tournamentStageID, out result);

            return result;
        }

        private void SaveLastTournamentTime(int tournamentStageID, DateTime time)
        {
            Dictionary<int, DateTime> saveDictionary = preferenceManager.LoadValue("LastTournamentPlayTimeKey",
                new Dictionary<int, DateTime>());
            if (!saveDictionary.ContainsKey(tournamentStageID))
            {
                saveDictionary.Add(tournamentStageID, time);
            }

            saveDictionary[tournamentStageID] = time;
            preferenceManager.SaveValue("LastTournamentPlayTimeKey", saveDictionary);
        }

        /// <summary>
        /// Pays the reward tier that matches the player's current place and shows it in the reward
        /// view. Tiers are sorted by TopPlace, and the first whose TopPlace is at least the place
        /// wins. With tiers 1, 10 and 100, place 7 takes the tier for 10; a place beyond every tier
        /// pays nothing.
        /// </summary>
        private void GiveRewardsToPlayer(TournamentContent tournamentContent)
        {
            tournamentContent.RewardContents =
                tournamentContent.RewardContents.OrderBy(item => item.TopPlace).ToList();

            List<TournamentContent.RewardContent> reward = null;

            int rewardSetNumber = -1;

            int currentTournamentStagePlace =
                mainPlayerTournamentContent.GetTournamentPlace(tournamentContent.TournamentStageID);
            for (int i = 0; i < tournamentContent.RewardContents.Count; i++)
            {
                if (currentTournamentStagePlace <= tournamentContent.RewardContents[i].TopPlace)
                {
                    rewardSetNumber = i;
                    break;
                }
            }

            if (rewardSetNumber < 0)
            {
                return;
            }

            // The stage is marked completed only after this runs, so the first completion gets
            // FirstReward and replays get SecondReward.
            reward = mainPlayerTournamentContent.StageIsCompleted(tournamentContent.TournamentStageID)
                ? tournamentContent.RewardContents[rewardSetNumber].SecondReward
                : tournamentContent.RewardContents[rewardSetNumber].FirstReward;

            if (reward == null || reward.Count <= 0)
            {
                return;
            }

            foreach (TournamentContent.RewardContent rewardContent in reward)
            {
                goodsManager.GiveUniversalReward(rewardContent.Type, rewardContent.CountOrId);
            }

            // ToDictionary needs each reward Type in the set to appear only once.
            rewardView.OpenWithRewards(reward.ToDictionary(item => item.Type, item => item.CountOrId));
        }

        /// <summary>
        /// Falls back to the local clock if the time manager throws.
        /// </summary>
        private DateTime GetNowTime()
        {
            try
            {
                return timeManager.GetCurrentDateTime();
            }
            catch (Exception e)
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// When nothing is saved, the player record starts with the saved player name, or a
        /// generated one, and is flagged as local.
        /// </summary>
        private void LoadMainPlayerTournamentInfo()
        {
            mainPlayerTournamentContent =
                preferenceManager.LoadValue("PlayerTournamentInfoKey", new PlayerTournamentContent
                {
                    NickName =
                        preferenceManager.LoadValue(Global.KeysContainer.OptionsKeys.PlayerName,
                            PlayerNameGenerator.RandomizeName()),
                    IsLocal = true
                });
        }

        private void SaveMainPlayerTournamentInfo()
        {
            preferenceManager.SaveValue("PlayerTournamentInfoKey", mainPlayerTournamentContent);
        }
    }
}
