/*
 * Fills one upgrade button with its price and an mm:ss countdown; a timer of zero or less blanks
 * the countdown and shows the NowText label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Upgrade
{
    public class UpgradeControlsUIHelper : MonoBehaviour
    {
        public Text Price;
        public Text Timer;
        public Text NowText;

        public void UpdateInfo(int price, int timerValue)
        {
            Price.text = string.Format("{0}", price.ToString());
            // 125 seconds shows as 02:05.
            Timer.text = timerValue <= Mathf.Epsilon ? string.Empty : 
                string.Format("{0:00}:{1:00}", timerValue / 60, 
                timerValue % 60);
            NowText.gameObject.SetActive(timerValue < Mathf.Epsilon);
        }
    }
}
