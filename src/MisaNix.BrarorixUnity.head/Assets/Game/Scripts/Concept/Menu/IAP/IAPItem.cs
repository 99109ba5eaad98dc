/*
 * Drives one product card in the shop list. SetInAppItem fills in the card and stores its id and
 * click callback, SetTimer and SetActiveState later switch the timer, free and recommend parts,
 * and a pointer click passes the stored id to the callback. SetInAppItem must run before any
 * click, since onClick is only assigned there.
 */
namespace Brarorix.Concept.Menu.IAP
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using System;

    public class IAPItem : MonoBehaviour, IPointerClickHandler
    {
        public Image InAppImageComponent;
        public GameObject RecommendObject;
        public Image SpecialOfferImageComponent;
        public Text SpecialOfferTextComponent;
        public Text TimerComponent;
        public Text PriceComponent;
        public GameObject ActiveBackgroundPanel;
        public GameObject DisactiveBackgroundPanel;
        public GameObject PricePanel;
        public GameObject FreePanel;

        private string curId;
        private Action<string> onClick;
        private bool isRecommended;

        /// <summary>
        /// Two digits each for hours, minutes and seconds; for example 1 h 5 min 9 s shows as
        /// 01:05:09.
        /// </summary>
        private const string TimerFormat = "{0:00}:{1:00}:{2:00}";

        public void SetInAppItem(string inAppId, string price, Sprite contentSprite, bool isRecommended, Color specialOfferColor, string specialOfferText, Action<string> onClickCallback)
        {
            // The timer starts hidden and the price panel shown; SetTimer or SetActiveState can
            // change this later.
            TimerComponent.gameObject.SetActive(false);
            curId = inAppId;
            InAppImageComponent.sprite = contentSprite;
            this.isRecommended = isRecommended;
            RecommendObject.SetActive(isRecommended);

            // The special-offer badge shows only when the offer text is neither null nor empty;
            // its colour and text are set either way.
            SpecialOfferImageComponent.gameObject.SetActive(!string.IsNullOrEmpty(specialOfferText));
            SpecialOfferImageComponent.color = specialOfferColor;
            SpecialOfferTextComponent.text = specialOfferText;

            onClick = onClickCallback;

            PricePanel.SetActive(true);
            FreePanel.SetActive(false);
            PriceComponent.text = price;
        }

        /// <summary>
        /// Picks one of three states. TimeSpan.MaxValue blanks the text and hides the free and
        /// recommend parts. A positive time shows a countdown. Zero or a negative time blanks the
        /// text and shows the free panel and the recommend marker.
        /// </summary>
        public void SetTimer(TimeSpan time)
        {
            if (!TimerComponent.gameObject.activeSelf)
            {
                TimerComponent.gameObject.SetActive(true);
            }
            if (TimeSpan.MaxValue == time)
            {
                TimerComponent.text = string.Empty;
                FreePanel.SetActive(false);
                RecommendObject.SetActive(false);
            }
            else if (time > TimeSpan.Zero)
            {
                TimerComponent.text = string.Format(TimerFormat, time.Hours, time.Minutes, time.Seconds);
                FreePanel.SetActive(false);
                RecommendObject.SetActive(false);
            }
            else
            {
                TimerComponent.text = string.Empty;
                FreePanel.SetActive(true);
                RecommendObject.SetActive(true);
            }
        }

        /// <summary>
        /// The timer is visible only while the card is inactive, the reverse of the active
        /// background.
        /// </summary>
        public void SetActiveState(bool isActive)
        {
            ActiveBackgroundPanel.SetActive(isActive);
            DisactiveBackgroundPanel.SetActive(!isActive);
            TimerComponent.gameObject.SetActive(!isActive);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            onClick(curId);
        }
    }
}
