/*
 * Holds a round's reward breakdown and a popup that prints it into text labels. ShowResult opens
 * the view and then repaints every label from the reward. Subclasses call RepaintRewards directly
 * to show in-between values during animations. The base view has no controller and reports itself
 * as a pop-up.
 */
using UnityEngine;
using UnityEngine.UI;
using Brarorix.Concept.Common.BaseUIClasses;

namespace Brarorix.Concept.Menu.Result
{
    /// <summary>
    /// The count fields are carried along but are not part of Total and are not shown by this view.
    /// </summary>
    public class MissionReward
    {
        public int MissionPoints;
        public int KillPoints;
        public int HeadShotsPoints;
        public int MultikillPoints; 
        public int KillCount;
        public int HeadShotsCount;
        public int MultikillCount;
        public int CollectedMoneyCount;

        public MissionReward(int missionPoints, int killPoints, int headShotsPoints, int multiKillPoints, int killCount, int headShotsCount, int multikillCount, int collectedMoneyCount)
        {
            MissionPoints = missionPoints;
            KillPoints = killPoints;
            HeadShotsPoints = headShotsPoints;
            MultikillPoints = multiKillPoints;
            KillCount = killCount;
            HeadShotsCount = headShotsCount;
            MultikillCount = multikillCount;
            CollectedMoneyCount = collectedMoneyCount;
        }

        /// <summary>
        /// Sums the four point fields plus the collected money and leaves out all counts. For
        /// example, points of 100, 50, 20 and 10 plus 30 money give a total of 210.
        /// </summary>
        public int Total()
        {
            return MissionPoints + KillPoints + HeadShotsPoints + MultikillPoints + CollectedMoneyCount;
        }
    }

    public class ResultView : BaseView, IResultView
    {
        public Text MissionRewardText;
        public Text KillRewardText;
        public Text HeadshotsRewardText;
        public Text MultikillRewardText;
        public Text TotalRewardText;
        public Text CollectedMoneyText;

        public virtual void ShowResult(MissionReward reward)
        {
            // The view is opened before painting, so a subclass's Open override, such as turning
            // on the banner, runs first.
            Open();
            RepaintRewards(reward.MissionPoints, reward.KillPoints, reward.HeadShotsPoints, reward.MultikillPoints, reward.CollectedMoneyCount, reward.Total());
        }

        public virtual void Continue()
        {
            Close();
        }

        /// <summary>
        /// The total is passed in rather than computed here, so an animating caller can show a
        /// total that matches its partial values.
        /// </summary>
        protected void RepaintRewards(int forMission, int forKills, int forHeadshots, int forMultikills, int collectedMoney, int total)
        {
            MissionRewardText.text = forMission.ToString();
            KillRewardText.text = forKills.ToString();
            HeadshotsRewardText.text = forHeadshots.ToString();
            MultikillRewardText.text = forMultikills.ToString();
            TotalRewardText.text = total.ToString();
            CollectedMoneyText.text = collectedMoney.ToString();
        }

        public override IUIController GetCurrrentController()
        {
            return null;
        }

        public override ViewType GetViewType()
        {
            return ViewType.PopUp;
        }
    }
}
