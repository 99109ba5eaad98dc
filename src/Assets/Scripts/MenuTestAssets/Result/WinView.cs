/*
 * The win result popup. It remembers the reward it shows, ties the ads banner to opening and
 * closing, and animates every label toward doubled values. ShowResult stores the reward after the
 * base class has opened the view and painted it. GetShowedReward returns that reward until Close
 * clears it. AnimateDoubleRewards must only run while a reward is stored, because the coroutine
 * reads showedReward on every frame.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Ads;
using Brarorix.Injectro.Core;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Result
{
    public class WinView : ResultView, IWinView
    {
        /// <summary>
        /// The length of the doubling animation, in seconds.
        /// </summary>
        private const float DoubleRewardsTime = 1f;

        [SerializeField]
        private Button doubleRewardsButton;

        [Inject]
        private IWinUIController controller;
        [Inject]
        private IAdsManager adsManager;

        private MissionReward showedReward;

        public override IUIController GetCurrrentController()
        {
            return controller;
        }

        public override void ShowResult(MissionReward reward)
        {
            base.ShowResult(reward);
            showedReward = reward;
        }

        public override void Close()
        {
            adsManager.ToggleBanner(false);
            base.Close();
            // The animation is stopped because it dereferences showedReward every frame, and that
            // field is cleared on the next line.
            StopAllCoroutines();
            showedReward = null;
        }

        public override void Open()
        {
            base.Open();
            adsManager.ToggleBanner(true);
        }

        public void ToggleDoubleRewardsButton(bool status)
        {
            doubleRewardsButton.gameObject.SetActive(status);
        }

        public void DoubleRewardsButtonClick()
        {
            controller.DoubleRewardsClicked();
        }

        public void AnimateDoubleRewards()
        {
            StartCoroutine(DoubleRewardsProcess());
        }

        public MissionReward GetShowedReward()
        {
            return showedReward;
        }
    
        private IEnumerator DoubleRewardsProcess()
        {
            float processTimer = 0f;
            int missionsRew = showedReward.MissionPoints;
            int killRew = showedReward.KillPoints;
            int headshotsRew = showedReward.HeadShotsPoints;
            int multikillsRew = showedReward.MultikillPoints;
            int collectedMoney = showedReward.CollectedMoneyCount;
            while (true)
            {    
                processTimer += Time.deltaTime;
                // Each frame lerps from the current shown value, not the start value, with t equal
                // to elapsed time over duration, so the motion eases out. For example, 100 toward
                // 200 with 0.1 s frames gives 110 and then 128. Lerp clamps t, so once a full
                // second has passed every part equals exactly double.
                missionsRew = (int) Mathf.Lerp(missionsRew, showedReward.MissionPoints * 2, processTimer / DoubleRewardsTime);
                killRew = (int) Mathf.Lerp(killRew, showedReward.KillPoints * 2, processTimer / DoubleRewardsTime);
                headshotsRew = (int) Mathf.Lerp(headshotsRew, showedReward.HeadShotsPoints * 2, processTimer / DoubleRewardsTime);
                multikillsRew = (int) Mathf.Lerp(multikillsRew, showedReward.MultikillPoints * 2, processTimer / DoubleRewardsTime);
                collectedMoney = (int) Mathf.Lerp(collectedMoney, showedReward.CollectedMoneyCount * 2, processTimer / DoubleRewardsTime);

                // The total is rebuilt from the shown parts so it stays consistent with them, and
                // it ends at twice the original Total.
                int total = missionsRew + killRew + headshotsRew + multikillsRew + collectedMoney;

                RepaintRewards(missionsRew, killRew, headshotsRew, multikillsRew, collectedMoney, total);

                // The check comes after the repaint, so the final doubled values are drawn before
                // the loop ends.
                if (processTimer >= DoubleRewardsTime)
                {
                    break;
                }

                yield return new WaitForEndOfFrame();
            }
        }
    }
}
