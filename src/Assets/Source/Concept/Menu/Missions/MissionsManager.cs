/*
 * Tracks mission progress: passed rounds, the support line's pass count and current round, and
 * when the next challenge opens. These values are loaded once from preferences and saved after
 * each change. PostResolved loads them, settles the last played round stored in the info stash,
 * and builds the list of lines the player may see. Settling dispatches on the line's type to a
 * handler that records progress, pays the reward and shows a result. The available lines are built
 * once and cached for later callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.InfoStash;
using static Brarorix.Concept.Global.KeysContainer;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Menu.Level;
using Brarorix.Concept.Menu.OneTimeOffer;
using Brarorix.Concept.Menu.Result;
using Brarorix.Concept.Menu.Tournament;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Missions
{
    [Singleton, PostResolveDependency(typeof(IPreferenceManager), typeof(ILevelManager))]
    public class MissionsManager : MonoBehaviour, IMissionsManager, IPostResolved
    {
        /// <summary>
        /// A support line appears once at least this many rounds of the first Main line are passed.
        /// </summary>
        private const int MainRoundCountToUnlockSupportLine = 5;
        /// <summary>
        /// Power added per passed support round; the same value divides the reward of a replayed
        /// Main or Boss round.
        /// </summary>
        private const int SupportLinePowerFactor = 10;
        private const int SupportLineInitialPower = 100;
        private const int SupportLineInitialReward = 150;
        private const float SupportLineRewardFactor = 5.0f;
        
        public MissionsDatabase Database;

        [SerializeField] private int MissionRewardExp = 20;

        [Inject] private IPreferenceManager preferenceManager;
        [Inject] private IInfoStashManager infoStashManager;
        [Inject] private IWinView winView;
        [Inject] private ILoseView loseView;
        [Inject] private IGoodsManager goodsManager;
        [Inject] private ITournamentManager tournamentManager;
        [Inject] private ILevelManager levelManager;
        [Inject] private ITimeManager timeManager;
        [Inject] private IOneTimeOfferView oneTimeOfferView;
        [Inject] private IAdsManager adsManager;
        [Inject] private IAnalyticsManager analyticsManager;

        /// <summary>
        /// Cache filled by InitAvailableLines; null until first built.
        /// </summary>
        private List<MissionsLine> avaibleLines;
        /// <summary>
        /// IDs of won Main, Boss and Challenge rounds. A replayed win adds the ID again, so entries
        /// can repeat.
        /// </summary>
        private List<int> passedRounds;

        private int passedSupportRoundsCount;
        private int currentSupportRoundIndex;
        /// <summary>
        /// Start of the day after the last challenge win; before any win it defaults to the date of
        /// the first load.
        /// </summary>
        private DateTime newChallengeAvailableDate;

        /// <summary>
        /// Makes LoadValuesFromPrefs read preferences only once, though both PostResolved and
        /// HandleLastRound call it.
        /// </summary>
        private bool valuesLoaded;

        public void PostResolved()
        {
            // Order matters: values must be loaded before the last round is settled, and lines are
            // built afterwards so unlocks reflect that round. InitAvailableLines returns at once
            // here because HandleLastRound already built the list.
            LoadValuesFromPrefs();
            HandleLastRound();
            InitAvailableLines();
        }
        
        public List<MissionsLine> GetAvaibleMissionsLines()
        {
            // Builds on demand if nothing has built the list yet, then always returns the same
            // cached instance.
            if (avaibleLines == null)
            {
                InitAvailableLines();
            }

            return avaibleLines;
        }

        public bool IsRoundPassed(int id)
        {
            // -1 is the unset UnlockRoundID, so a line with no unlock round counts as unlocked.
            return id == -1 || passedRounds.Contains(id);
        }

        public int ChallengeRemainingCooldown()
        {
            // Ticks are 100 ns, so dividing by 10,000,000 gives whole seconds: a date 90 s ahead
            // is 900,000,000 ticks, giving 90. Once the date has passed the result turns negative.
            return (int) ((newChallengeAvailableDate.Ticks - timeManager.GetCurrentDateTime().Ticks) / 10_000_000);
        }

        public MissionsLineType GetLineTypeByLineID(int lineID)
        {
            return Database.GetLineByID(lineID).LineType;
        }

        public bool IsNeedReduceRewardOnReplay(MissionsLineType lineType)
        {
            // Only Main and Boss rewards shrink on replay; a value outside the five listed cases
            // throws.
            switch (lineType)
            {
                case MissionsLineType.Main:
                    return true;
                case MissionsLineType.Tournament:
                    return false;
                case MissionsLineType.Challenge:
                    return false;
                case MissionsLineType.Support:
                    return false;
                case MissionsLineType.Boss:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException(nameof(lineType), lineType, null);
            }
        }

        public void GetCurrentSupportLineInfo(out int roundIndex, out float reward, out float power)
        {
            // Reward and power grow linearly with passed support rounds. After 3 passes, reward is
            // 150 + 5×3 = 165 and power is 100 + 10×3 = 130. roundIndex is the stored index, not
            // derived from the count.
            roundIndex = currentSupportRoundIndex;
            reward = SupportLineInitialReward + SupportLineRewardFactor * passedSupportRoundsCount;
            power = SupportLineInitialPower + SupportLinePowerFactor * passedSupportRoundsCount;
        }
        
        private void HandleLastRound()
        {
            LoadValuesFromPrefs();

            var lastRoundId = infoStashManager.GetRoundID();
            var lastLineId = infoStashManager.GetLineID();
            var reward = infoStashManager.GetRewardForRound();

            // An ID of -1 in either value means no result is waiting, so only the line list is
            // built.
            if (lastRoundId != -1 && lastLineId != -1)
            {
                // The stored line ID must exist in the database; otherwise GetLineByID yields null
                // here.
                var line = Database.GetLineByID(lastLineId);

                switch (line.LineType)
                {
                    case MissionsLineType.Support:
                        SupportHandleLastRound(reward);
                        break;
                    case MissionsLineType.Main:
                    case MissionsLineType.Boss:
                        SimpleHandleLastRound(lastRoundId, reward);
                        break;
                    case MissionsLineType.Tournament:
                        TournamentHandleLastRound(line.TournamentId, reward);
                        break;
                    case MissionsLineType.Challenge:
                        ChallengeHandleLastRound(lastRoundId, reward);
                        break;
                }

                // Only the Main, Boss and Challenge handlers add to passedRounds, so for Support
                // and Tournament rounds the event fires only if the ID is already in the list.
                if (passedRounds.Contains(lastRoundId))
                {
                    var round = Database.GetRoundByID(lastRoundId);

                    if (round != null && round.AnalyticsKey != string.Empty)
                    {
                        analyticsManager.SendEventReliable(AnalyticsEventType.LevelComplited, round.AnalyticsKey);
                    }
                }
            }
            
            InitAvailableLines();
        }

        private void TournamentHandleLastRound(int tournamentID, MissionReward reward)
        {
            // A null reward means there is nothing to settle; progress, rewards and experience are
            // all skipped.
            if (reward == null)
            {
                return;
            }
            tournamentManager.TournamentMissionCompleted(reward, tournamentID);
            levelManager.AddExp(MissionRewardExp);
        }
        
        private void ChallengeHandleLastRound(int lastRoundId, MissionReward reward)
        {
            if (reward == null)
            {
                return;
            }
            // A win records the round, sets the next challenge date, pays the round's Reward as
            // mission points and opens a one-time offer. A loss still pays the reward total, after
            // an interstitial when one is ready.
            if (infoStashManager.GetRoundStatus() == RoundStatus.Win)
            {
                passedRounds.Add(lastRoundId);
                preferenceManager.SaveValue(MissionsKeys.PassedRoundsKey, passedRounds);

                // A win at 18:30 gives 00:00 of the next day, a cooldown of 19,800 seconds.
                newChallengeAvailableDate = timeManager.GetCurrentDateTime().Date.AddDays(1);
                preferenceManager.SaveValue(MissionsKeys.NewChallengeAvailableDateKey, newChallengeAvailableDate);

                reward.MissionPoints = Database.GetRoundByID(infoStashManager.GetRoundID()).Reward;
                goodsManager.Money += reward.Total();
                
                levelManager.AddExp(MissionRewardExp);
                
                // Indexing [0] requires the round to carry at least one overridden weapon entry.
                oneTimeOfferView.OpenForWeapon(infoStashManager.GetOverridedWeaponsInfo()[0].WeaponID);
                
                winView.ShowResult(reward);
            }
            else if (infoStashManager.GetRoundStatus() == RoundStatus.Lose)
            {
                
                if (adsManager.IsInterstitialReady())
                {
                    adsManager.ShowInterstitial();
                }
                
                loseView.ShowResult(reward);
                goodsManager.Money += reward.Total();
            }
        }
        
        private void SimpleHandleLastRound(int lastRoundId, MissionReward reward)
        {
            if (reward == null)
            {
                return;
            }
            if (infoStashManager.GetRoundStatus() == RoundStatus.Win)
            {
                // Checked before Add, so the first win pays in full and any later win of the same
                // round pays a tenth.
                var isRoundRepeated = passedRounds.Contains(lastRoundId);
                passedRounds.Add(lastRoundId);
                preferenceManager.SaveValue(MissionsKeys.PassedRoundsKey, passedRounds);
                
                var rewardPower = Database.GetRoundByID(infoStashManager.GetRoundID()).Reward;
                
                // Integer division: a Reward of 255 gives 25 on replay.
                reward.MissionPoints = isRoundRepeated ? rewardPower / SupportLinePowerFactor : rewardPower;
                goodsManager.Money += reward.Total();
                
                levelManager.AddExp(MissionRewardExp);
                
                winView.ShowResult(reward);
            }
            else if (infoStashManager.GetRoundStatus() == RoundStatus.Lose)
            {
                if (adsManager.IsInterstitialReady())
                {
                    adsManager.ShowInterstitial();
                }
                
                loseView.ShowResult(reward);
                // A loss still adds the reward total to money, but grants no experience.
                goodsManager.Money += reward.Total();
            }
        }
        
        private void SupportHandleLastRound(MissionReward reward)
        {
            if (reward == null)
            {
                return;
            }
            
            // Read before the counter increments, so the reward uses the pre-win count: with 3
            // passed, MissionPoints is 165 and the count then becomes 4.
            GetCurrentSupportLineInfo(out var roundIndex, out var rewardPower, out var powerNeeds);
        
            if (infoStashManager.GetRoundStatus() == RoundStatus.Win)
            {
                passedSupportRoundsCount++;
                preferenceManager.SaveValue(MissionsKeys.SupportRoundsPassedKey, passedSupportRoundsCount);
                var roundsCount = Database.Lines.First(line => line.LineType == MissionsLineType.Support).Rounds.Length;
                // The int overload of Range excludes its upper bound, so the index runs from 0 to
                // roundsCount - 1 and may repeat the previous round. The count comes from the
                // first Support line, which must exist.
                currentSupportRoundIndex = UnityEngine.Random.Range(0, roundsCount);
                
                preferenceManager.SaveValue(MissionsKeys.SupportRoundsCurrentIndexKey, currentSupportRoundIndex);
                
                reward.MissionPoints = (int) rewardPower;
                goodsManager.Money += reward.Total();
                
                levelManager.AddExp(MissionRewardExp);
                
                winView.ShowResult(reward);
            }
            else if (infoStashManager.GetRoundStatus() == RoundStatus.Lose)
            {
                if (adsManager.IsInterstitialReady())
                {
                    adsManager.ShowInterstitial();
                }
                
                loseView.ShowResult(reward);
                goodsManager.Money += reward.Total();
            }
        }

        private void InitAvailableLines()
        {
            if (avaibleLines != null)
            {
                return;
            }
            
            avaibleLines = new List<MissionsLine>();

            for (var i = 0; i < Database.Lines.Length; i++)
            {
                var currentLine = Database.Lines[i];
                
                switch (currentLine.LineType)
                {
                    case MissionsLineType.Main:
                    case MissionsLineType.Challenge:
                    case MissionsLineType.Boss:
                        var now = timeManager.GetCurrentDateTime();
                        // Compares month and day but not year. With UnlockMonth 3 and UnlockDay
                        // 15, April 1 passes on the month and March 10 fails on the day. A month
                        // and day of 0 always pass, since months start at 1.
                        if (now.Month > currentLine.UnlockMonth || (now.Month == currentLine.UnlockMonth && now.Day >= currentLine.UnlockDay))
                        {
                            if (IsRoundPassed(currentLine.UnlockRoundID))
                            {
                                avaibleLines.Add(currentLine);
                            }
                        }
                        break;
                    case MissionsLineType.Tournament:
                        if (tournamentManager.IsTournamentAvilable(currentLine.TournamentId))
                        {
                            avaibleLines.Add(currentLine);
                        }
                        break;
                    case MissionsLineType.Support:
                        if (IsSupportLineAvaliable())
                        {
                            avaibleLines.Add(currentLine);
                        }
                        break;
                }
            }
        }

        private bool IsSupportLineAvaliable()
        {
            var passedRoundsCount = 0;
            // Only the first Main line is counted; with no Main line the support line stays
            // hidden.
            var line = Database.Lines.FirstOrDefault(currentLine => currentLine.LineType == MissionsLineType.Main);
            if (line == null)
            {
                return false;
            }

            foreach (var round in line.Rounds)
            {
                // Checked once per round of the line, so duplicate entries in passedRounds count
                // only once.
                if (passedRounds.Contains(round.ID))
                {
                    passedRoundsCount++;
                }
            }

            return passedRoundsCount >= MainRoundCountToUnlockSupportLine;
        }
        
        private void LoadValuesFromPrefs()
        {
            if (valuesLoaded)
            {
                return;
            }

            valuesLoaded = true;
            
            passedRounds = preferenceManager.LoadValue(MissionsKeys.PassedRoundsKey, new List<int>());
            // Defaulting to today's midnight makes ChallengeRemainingCooldown zero or negative
            // until the first challenge win.
            newChallengeAvailableDate = preferenceManager.LoadValue(MissionsKeys.NewChallengeAvailableDateKey, timeManager.GetCurrentDateTime().Date);
            
            passedSupportRoundsCount = preferenceManager.LoadValue(MissionsKeys.SupportRoundsPassedKey, 0);
            currentSupportRoundIndex = preferenceManager.LoadValue(MissionsKeys.SupportRoundsCurrentIndexKey, 0);
            
        }
    }
}
