/*
 * Styles one day's card. It sets the card's preferred width from its reward count, reparents the
 * reward widgets into it, and switches gradients, border, title color and check mark by accepted
 * state. It also writes the day label, and the current-day border replaces the accepted or
 * not-accepted border. With RewardWidth 100, Spacing 10 and 3 rewards, the width is 300 + 20 =
 * 320.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.DailyReward
{
    /// <summary>
    /// Control widget state
    /// </summary>
    public class DayRewardUIItem : MonoBehaviour
    {
        public LayoutElement CurrentLayoutElement;

        public List<Image> Gradients;

        public Image Title;

        public Image Border;

        public Text CurrentDayText;

        public Image AcceptedMark;

        public RectTransform RewardListPlace;

        public Sprite AcceptedBorder;

        public Color AcceptedTitleColor;

        public Sprite NotAcceptedBorder;

        public Color NotAcceptedTitleColor;

        public Sprite CurrentRewardBorder;

        public float RewardWidth;

        public float Spacing;


        public void SetItem(List<RewardUIInfo> rewardInfoInstancesList, bool isAccepted, int currentDay, bool isCurrentReward)
        {
            CurrentLayoutElement.preferredWidth = RewardWidth*rewardInfoInstancesList.Count + Spacing*(rewardInfoInstancesList.Count-1);
            //奖励组件加入
            for (int i = 0; i < rewardInfoInstancesList.Count; i++)
            {
                // Local scale and position are reset because SetParent keeps world transforms.
                rewardInfoInstancesList[i].transform.SetParent(RewardListPlace);
                rewardInfoInstancesList[i].transform.localScale = Vector3.one;
                rewardInfoInstancesList[i].transform.localPosition = Vector3.zero;
            }

            //若收到奖励，渐变色打开
            Gradients.ForEach(item => item.enabled = isAccepted);
            //设置边框显示
            Border.sprite = isAccepted ? AcceptedBorder : NotAcceptedBorder;

            //设置标题颜色
            Title.color = isAccepted ? AcceptedTitleColor : NotAcceptedTitleColor;

            //设置打钩显示
            AcceptedMark.enabled = isAccepted;
            Debug.Log("====> DayRewardUIItem.SetItem===="+currentDay.ToString());
            //设置当前天数显示
            CurrentDayText.text = "第"+ currentDay.ToString() + "天";
            // Applied after the accepted and not-accepted border choice, so it overrides that
            // choice.
            if (isCurrentReward)
            {
                Border.sprite = CurrentRewardBorder;
            }
            // Deactivates the child at path Content/Title/Text each time the item is set.
            gameObject.transform.FindChild("Content/Title/Text").gameObject.active = false;
        }
    }
}
