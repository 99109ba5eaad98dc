/*
 * One reward row: Init writes the given sprite into IconImage and the caption into CountText.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Reward
{
    public class RewardUIItem : MonoBehaviour
    {
        public Image IconImage;
        public Text CountText;

        public void Init(Sprite icon, string count)
        {
            IconImage.sprite = icon;
            CountText.text = count;
        }
    }
}
