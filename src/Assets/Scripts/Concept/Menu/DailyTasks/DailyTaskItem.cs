/*
 * Displays one row of the daily task list. InitItem binds the owning view and the task and fills
 * in the description, reward icon and reward text. A click on the action button reports the bound
 * task back to that view, so clicks need InitItem to have run and DeInit not to have cleared the
 * references since. The repaint methods toggle the percent text and its color, the action button
 * with its go or reward label, and the reward-taken mark.
 */
using Brarorix.Concept.Global.DailyTasks;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.DailyTasks
{
    public class DailyTaskItem : MonoBehaviour
    {
        [SerializeField]
        private Text descriptionText;

        [SerializeField]
        private Image rewardImage;

        [SerializeField]
        private Text rewardCountText;

        [SerializeField]
        private Text percentsText;

        [SerializeField]
        private Button actionButton;

        [SerializeField]
        private Text goButtonText;

        [SerializeField]
        private Text rewardButtonText;

        [SerializeField]
        private Image rewardTakenImage;

        [SerializeField]
        private Color percentDefaultColor;

        [SerializeField]
        private Color percentMaxColor;


        /// <summary>
        /// Set by InitItem and cleared by DeInit; ItemActionClick uses it together with
        /// currentTask.
        /// </summary>
        private IDailyTasksView currentView;

        private DailyTask currentTask;

        public void ItemActionClick()
        {
            currentView.TaskActionClicked(currentTask);
        }

        public void InitItem(IDailyTasksView view, DailyTask task, string description, Sprite rewardIcon, string rewardText)
        {
            currentView = view;
            currentTask = task;

            descriptionText.text = description;
            rewardImage.sprite = rewardIcon;
            rewardCountText.text = rewardText;
        }

        public void DeInit()
        {
            currentView = null;
            currentTask = null;
        }

        /// <summary>
        /// The text and color are updated even when the label is hidden, so it is current when
        /// shown again.
        /// </summary>
        public void RepaintPercentsText(bool isActive, string percents, bool isMax)
        {
            percentsText.gameObject.SetActive(isActive);
            percentsText.text = percents;
            percentsText.color = isMax ? percentMaxColor : percentDefaultColor;
        }

        /// <summary>
        /// The action button's visibility is set independently, while canTakeReward keeps exactly
        /// one of the go and reward labels active.
        /// </summary>
        public void RepaintActionButton(bool isActive, bool canTakeReward)
        {
            actionButton.gameObject.SetActive(isActive);
            goButtonText.gameObject.SetActive(!canTakeReward);
            rewardButtonText.gameObject.SetActive(canTakeReward);
        }

        public void SetRewardTakenStatus(bool isTaken)
        {
            rewardTakenImage.gameObject.SetActive(isTaken);
        }
    }
}
