/*
 * Draws the in-round HUD for the injected game UI controller: mission text, turn button, danger
 * arrows, boss health, crosshair, kill banners, one transient message, timer, world markers,
 * ability cooldown and gameplay log entries. PostResolved must run before use. It records each
 * crosshair part's resting position, builds the combo sprite table and pre-warms the pool for the
 * headshot, multikill and danger-indicator prefabs. Pooled objects are tracked in dictionaries
 * keyed by caller-supplied integer IDs, so repeat calls with one ID reuse one object. Items that
 * have exit animations go back to the shared pool manager after a delay rather than at once.
 */
using System;
using System.Collections.Generic;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Round.UIMark;
using Brarorix.Concept.Round.GameplayLog;

namespace Brarorix.Concept.Round.GameUI
{
    /// <summary>
    /// A content-type view whose controller is the injected IGameUIController; Close stops the
    /// blood emitter before the base close runs.
    /// </summary>
    public class GameView : BaseView, IGameView
    {
        [SerializeField] 
        private Text missionText;
        [SerializeField] 
        private Button turnButton;
        
        [SerializeField]
        private RectTransform dangerIndicatorPlace;
        [SerializeField]
        private DangerIndicator dangerIndicatorPrefab;
        
        [SerializeField]
        private Slider bossHPSlider;
        [SerializeField]
        private Text bossName;
        
        /// <summary>
        /// Every entry must be non-null and distinct, because PostResolved uses each Image as a
        /// dictionary key and Dictionary.Add throws on a duplicate.
        /// </summary>
        [SerializeField]
        private Image[] crosshairParts;
        [SerializeField]
        private Color normalCrosshairPartsColor = Color.white;
        [SerializeField]
        private Color aimedCrosshairPartsColor = Color.red;
        
        [SerializeField]
        private RectTransform headshotMessagePlace;
        [SerializeField]
        private RectTransform multikillMessagePlace;
        [SerializeField]
        private Animator headshotMessagePrefab;
        [SerializeField]
        private MultikillItem multikillMessagePrefab;

        [SerializeField]
        private Sprite combo3Sprite;
        [SerializeField]
        private Sprite combo5Sprite;
        [SerializeField]
        private Sprite combo10Sprite;

        [SerializeField]
        private RectTransform messagePlace;
        [SerializeField] 
        private MessageItem messageItemPrefab;

        [SerializeField]
        private BloodEmitter bloodEmitter;

        [SerializeField]
        private Text timerText;
        [SerializeField]
        private Outline timerOutline;
        [SerializeField]
        private Color timerNormalColor;
        [SerializeField]
        private Color timerOutlineNormalColor;
        [SerializeField]
        private Color timerHighlightColor;
        [SerializeField]
        private Color timerOutlineHighlightColor;

        [SerializeField]
        private Transform markerPlace;
        
        [SerializeField]
        private Slider ablityCoolDownSlider;
        [SerializeField]
        private Button abilityButton;

        [SerializeField]
        private RectTransform logMessagePanel;

        /// <summary>
        /// The single message on screen, or null; ShowMessage replaces it and DestroyMessage clears
        /// it.
        /// </summary>
        private MessageItem currentMessage;

        [Inject]
        private IGameUIController gameUiController;
        [Inject]
        private IPoolManager poolManager;

        /// <summary>
        /// Only Combo3, Combo5 and Combo10 are mapped, in PostResolved, and RaiseMultiKillMessage
        /// looks levels up here.
        /// </summary>
        private IDictionary<MultiKillLevel, Sprite> comboSprites;

        /// <summary>
        /// Holds one danger indicator per caller ID, from its first repaint until
        /// ReturnDangerousIndicator.
        /// </summary>
        private readonly Dictionary<int, DangerIndicator> dangerousIndicators = new Dictionary<int, DangerIndicator>();
        /// <summary>
        /// SetCrosshairScatter scales from these resting positions rather than from the current
        /// ones, so repeated scatter calls do not compound.
        /// </summary>
        private readonly Dictionary<Image, Vector2> crosshairPartsDefaultPosition = new Dictionary<Image, Vector2>();
        /// <summary>
        /// Holds markers keyed by caller ID; AddUIMarker ignores an ID that is already present.
        /// </summary>
        private readonly IDictionary<int, UIMarkBase> activeMarks = new Dictionary<int, UIMarkBase>(); 
        
        /// <summary>
        /// For a non-negative time, ShowTime's floored values are never -1, so the first ShowTime
        /// after construction or after ToggleTimer(false) always rewrites the text.
        /// </summary>
        private float displayedMinutes = -1;
        private float displaydSeconds = -1;

        public override void PostResolved()
        {
            base.PostResolved();
            
            for (int i = 0; i < this.crosshairParts.Length; i++)
            {
                var image = this.crosshairParts[i];
                this.crosshairPartsDefaultPosition.Add(image, image.rectTransform.anchoredPosition);
            }

            this.comboSprites = new Dictionary<MultiKillLevel, Sprite>
            {
                {MultiKillLevel.Combo3, this.combo3Sprite},
                {MultiKillLevel.Combo5, this.combo5Sprite},
                {MultiKillLevel.Combo10, this.combo10Sprite}
            };

            // Pre-warm counts are two headshot banners, one multikill banner and five danger
            // indicators; messages and markers are not pre-warmed here.
            this.poolManager.InitPoolingPrefab(this.headshotMessagePrefab.gameObject, 2);
            this.poolManager.InitPoolingPrefab(this.multikillMessagePrefab.gameObject, 1);

            this.poolManager.InitPoolingPrefab(this.dangerIndicatorPrefab.gameObject, 5);
        }

        public override IUIController GetCurrrentController()
        {
            return this.gameUiController;
        }

        public override ViewType GetViewType()
        {
            return ViewType.Content;
        }

        public override void Close()
        {
            this.bloodEmitter.Stop();
            
            base.Close();
        }

        /// <summary>
        /// Logs, calls a static method on an Android Java class through AndroidJavaClass, then
        /// forwards the pause to the injected controller.
        /// </summary>
        public void Pause()
        {
            Debug.Log("====> GameView.Pause");
            new AndroidJavaClass("com.kdivs.KdTool")
                .CallStatic("showKds", "native", 8);
            
            this.gameUiController.Pause();
        }

        //Mission
        public void SetMissionText(string message)
        {
            this.missionText.text = message;
        }

        public void SetTurnButtonStatus(bool status)
        {
            this.turnButton.gameObject.SetActive(status);
        }

        #region Indicators

        /// <summary>
        /// For an unseen ID, takes an indicator from the pool and places it under
        /// dangerIndicatorPlace at the local origin with unit scale. On every call, including the
        /// first, it sets the Z rotation in degrees and the CanvasGroup alpha.
        /// </summary>
        public void RepaintDangerousIndicator(int indicatorID, float indicatorRotation, float indicatorAlpha)
        {
            if (!this.dangerousIndicators.TryGetValue(indicatorID, out DangerIndicator indicator))
            {
                indicator = this.poolManager.GetFromPool(this.dangerIndicatorPrefab);
                indicator.RectTransform.SetParent(this.dangerIndicatorPlace);
                indicator.RectTransform.localScale = Vector3.one;
                indicator.RectTransform.localPosition = Vector3.zero;
                
                this.dangerousIndicators.Add(indicatorID, indicator);
            }

            // eulerAngles is world space, so the angle is absolute whatever the parent's rotation
            // is.
            indicator.RectTransform.eulerAngles = new Vector3(0, 0, indicatorRotation);
            indicator.CanvasGroup.alpha = indicatorAlpha;
        }

        public void ReturnDangerousIndicator(int indicatorID)
        {
            // Unknown IDs are ignored, so a second return for the same ID does nothing.
            if (this.dangerousIndicators.TryGetValue(indicatorID, out DangerIndicator indicator))
            {
                this.poolManager.ReturnToPool(indicator);
                this.dangerousIndicators.Remove(indicatorID);
            }
        }

        #endregion

        #region BossHPDisplay

        /// <summary>
        /// Sets maxValue before showing the slider; the current value stays as it is until
        /// UpdateBossHPDisplay.
        /// </summary>
        public void ShowBossHPDisplay(float maxHP, string bossName)
        {
            this.bossHPSlider.maxValue = maxHP;
            this.bossHPSlider.gameObject.SetActive(true);

            this.bossName.text = bossName;
        }

        public void HideBossHPDisplay()
        {
            this.bossHPSlider.gameObject.SetActive(false);
        }

        /// <summary>
        /// Re-shows the slider and leaves the max value and boss name as they were.
        /// </summary>
        public void ShowBossHPDisplay()
        {
            this.bossHPSlider.gameObject.SetActive(true);
        }

        public void UpdateBossHPDisplay(float currentHP)
        {
            this.bossHPSlider.value = currentHP;
        }

        #endregion

        public void SetCrosshairScatter(float value)
        {
            for (int i = 0; i < this.crosshairParts.Length; i++)
            {
                var image = this.crosshairParts[i];
                // Example: a part resting at (0, 20) with value 0.5 moves to (0, 30). Value 0
                // restores the rest position, and value -1 collapses every part onto its anchor.
                image.rectTransform.anchoredPosition = this.crosshairPartsDefaultPosition[image] * (1 + value); 
            }
        }

        #region Messages

        //headshots and multikills
        public void RaiseHeadshotMessage()
        {
            var item = this.poolManager.GetFromPool(this.headshotMessagePrefab);
            item.transform.SetParent(this.headshotMessagePlace);
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            // Rebind resets the Animator, so a reused banner replays from the start.
            item.Rebind();
            
            // The banner is kept for the layer-0 state length plus ten percent; a 1.5 s clip gives
            // 1.65 s before it returns to the pool.
            this.poolManager.ReturnToPoolWithDelay(item, item.GetCurrentAnimatorStateInfo(0).length * 1.1f);
        }

        public void RaiseMultiKillMessage(MultiKillLevel comboLevel)
        {
            var item = this.poolManager.GetFromPool(this.multikillMessagePrefab);
            // A level outside the three mapped in PostResolved throws KeyNotFoundException.
            item.Image.sprite = this.comboSprites[comboLevel];
            item.transform.SetParent(this.multikillMessagePlace);
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.Animator.Rebind();
            
            this.poolManager.ReturnToPoolWithDelay(item, item.Animator.GetCurrentAnimatorStateInfo(0).length * 1.1f);
        }

        public void ShowMessage(string message)
        {
            // An older message is sent into its disappear animation through DestroyMessage rather
            // than being cut off.
            if (null != this.currentMessage)
            {
                this.DestroyMessage();
            }
            
            this.currentMessage = poolManager.GetFromPool(this.messageItemPrefab);
            this.currentMessage.Text.text = message;
            this.currentMessage.transform.SetParent(this.messagePlace);
            this.currentMessage.transform.localScale = Vector3.one;
            this.currentMessage.transform.localPosition = Vector3.zero;
            this.currentMessage.Animator.Rebind();
        }

        public void DestroyMessage()
        {
            if (null == this.currentMessage)
            {
                return;
            }
            
            // The trigger fires first and the pool return waits DissapearTime, so the animation
            // can play. Clearing the field afterwards makes a second call a no-op.
            this.currentMessage.RunDissapearAnimation();
            this.poolManager.ReturnToPoolWithDelay(this.currentMessage, this.currentMessage.DissapearTime);
            
            this.currentMessage = null;
        }

        #endregion

        #region GameSpecial

        public void EmitBlood()
        {
            this.bloodEmitter.Emit();
        }

        #endregion
        
        public void ToggleTimer(bool status)
        {
            this.timerText.gameObject.SetActive(status);

            if (!status)
            {
                this.displaydSeconds = -1;
                this.displayedMinutes = -1;
            }
        }

        /// <summary>
        /// Example: time 125.7 gives min 2, sec 5 and the text "02:05". Text and colours are
        /// rewritten only when the whole minute or second changes, so a change to the highlight
        /// alone appears at the next second tick.
        /// </summary>
        public void ShowTime(float time, bool higlight)
        {
            var min = Mathf.Floor(time / 60);
            var sec = Mathf.Floor(time % 60);

            if (this.displayedMinutes != min || this.displaydSeconds != sec)
            {
                this.timerText.text = min.ToString("00") + ":" + sec.ToString("00");
                this.timerText.color = !higlight ? timerNormalColor : timerHighlightColor;
                this.timerOutline.effectColor = !higlight ? timerOutlineNormalColor : timerOutlineHighlightColor;
                this.displayedMinutes = min;
                this.displaydSeconds = sec;
            }
        }

        #region UIMarkMethods

        /// <summary>
        /// A repeated ID is ignored, and its prefab or callback is not swapped. The position is not
        /// set here; UpdateUIMarker moves the marker by world transform.position.
        /// </summary>
        public void AddUIMarker(int id, UIMarkBase prefab, Action onClick)
        {
            if (this.activeMarks.ContainsKey(id))
            {
                return;
            }
            
            var mark = this.poolManager.GetFromPool(prefab);
            mark.transform.SetParent(this.markerPlace);
            mark.transform.localScale = Vector3.one;
            mark.Show(onClick);
            this.activeMarks.Add(id, mark);
        }

        public void UpdateUIMarker(int id, Vector3 position)
        {
            if (!this.activeMarks.TryGetValue(id, out UIMarkBase mark))
            {
                return;
            }
            
            mark.transform.position = position;
        }

        public void DisableUIMarker(int id)
        {
            if (!this.activeMarks.TryGetValue(id, out UIMarkBase mark))
            {
                return;
            }
            
            // Hide returns the length of the hide; the marker returns to the pool after that
            // delay. Its ID is freed at once, so the same ID can be added again right away and
            // gets another pooled object.
            var time = mark.Hide();
            this.poolManager.ReturnToPoolWithDelay(mark, time);
            
            this.activeMarks.Remove(id);
        }

        #endregion

        public void SetCrosshairState(bool isAimed)
        {
            foreach (var crosshairPart in crosshairParts)
            {
                crosshairPart.color = !isAimed ? this.normalCrosshairPartsColor : aimedCrosshairPartsColor;
            }
        }

        //Player Controll

        public void SwithAblityButtonToCooldownSlider(bool toButton)
        {
            // Exactly one of the two is shown: true shows the button, false shows the cooldown
            // slider.
            this.ablityCoolDownSlider.gameObject.SetActive(!toButton);
            this.abilityButton.gameObject.SetActive(toButton);

        }

        public void ShowGameplayLog(LogMessageObject logMessage, Vector3 screenPos)
        {
            logMessage.transform.SetParent(this.logMessagePanel);
            logMessage.transform.localScale = Vector3.one;
            // Multiplying by (1, 1, 0) keeps X and Y and zeroes Z before the world position is
            // set.
            screenPos.Scale(Vector3.up + Vector3.right);
            logMessage.transform.position = screenPos;
        }

        /// <summary>
        /// The vector packs the current cooldown in x and the slider maximum in y.
        /// </summary>
        public void SetAbilityCoolDown(Vector2 coolDown)
        {
            this.ablityCoolDownSlider.value = coolDown.x;
            this.ablityCoolDownSlider.maxValue = coolDown.y;
        }
    }
}
