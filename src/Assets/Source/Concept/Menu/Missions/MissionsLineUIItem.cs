/*
 * Map item for one mission line that forwards clicks to its MissionsView and switches between a
 * selected look and a default look. Init records the sprites the prefab starts with plus the given
 * icon, so it must run before any select call. UnSelectItem and DeInit repaint from those recorded
 * sprites. FixedUpdate eases the scale toward OnSelectScale while selected and back to one
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Missions
{
    public class MissionsLineUIItem : MonoBehaviour
    {
        public Image LineIcon;
        public Text LineNameText;
        public Slider LineProgressSlider;
        public Image SliderFiller;
        public Image ItemBase;
        public Image PinImage;
        public GameObject DownloadingPanel;
        public Text DownloadingText;
        public GameObject HiglightElement;

        public Vector3 OnSelectScale;

        private MissionsView currentView;
        private Sprite defaultBaseSprite;
        private Sprite defaultPinSprite;
        private Sprite defaultFillerSprite;
        private Sprite defaultIconSprite;
        private bool isSelected;


        public void Init(MissionsView view, string lineName, Sprite iconSprite)
        {
            currentView = view;

            // Defaults are taken from what the images show right now, so calling Init after
            // SelectItem would record the selected look as the default.
            defaultBaseSprite = ItemBase.sprite;
            defaultPinSprite = PinImage.sprite;
            defaultFillerSprite = SliderFiller.sprite;
            defaultIconSprite = iconSprite;

            LineIcon.sprite = iconSprite;
            LineNameText.text = lineName;
            isSelected = false;
        }

        public void DeInit()
        {
            UnSelectItem();
        }

        public void HideProgressBar()
        {
            LineProgressSlider.gameObject.SetActive(false);
        }

        public void ItemClick()
        {
            currentView.ItemClicked(this);
        }

        public void DownloadButtonClick()
        {
            currentView.ItemDownloadClicked(this);
        }

        public void SelectItem(Sprite baseSprite, Sprite pinSprite, Sprite progressFillerSprite, Sprite iconSprite)
        {
            RepaintItem(baseSprite, pinSprite, progressFillerSprite, iconSprite);
            isSelected = true;
        }

        public void UnSelectItem()
        {
            RepaintItem(defaultBaseSprite, defaultPinSprite, defaultFillerSprite, defaultIconSprite);
            isSelected = false;
        }

        public void SetHighlightItem(bool status)
        {
            HiglightElement.SetActive(status);
        }

        public void SetNeedDownload(bool status)
        {
            DownloadingPanel.SetActive(status);
        }

        public void SetDownloadText(string text)
        {
            DownloadingText.text = text;
        }

        public void SetLineProgress(int currentValue, int maxValue)
        {
            // Re-enables the slider, undoing HideProgressBar. Max is set before value because a
            // Unity slider clamps its value to the current range.
            LineProgressSlider.gameObject.SetActive(true);
            LineProgressSlider.maxValue = maxValue;
            LineProgressSlider.value = currentValue;
        }

        private void RepaintItem(Sprite baseSprite, Sprite pinSprite, Sprite fillerSprite, Sprite iconSprite)
        {
            ItemBase.sprite = baseSprite;
            PinImage.sprite = pinSprite;
            SliderFiller.sprite = fillerSprite;
            LineIcon.sprite = iconSprite;
        }


        private void FixedUpdate()
        {
            // Picks the target on every fixed step, so selecting or unselecting mid-animation
            // reverses the motion smoothly.
            var targetScale = isSelected ? OnSelectScale : Vector3.one ;
            
            if (transform.localScale != targetScale)
            {
                // Moves at most 0.02 units of vector distance per step: from (1,1,1) toward
                // (1.1,1.1,1.1) the gap is about 0.173, so the scale arrives after 9 steps.
                // MoveTowards lands exactly on the target once within range, which ends the
                // inequality check.
                transform.localScale = Vector3.MoveTowards(transform.localScale, targetScale, 0.02f);
            }
        }
    }
}
