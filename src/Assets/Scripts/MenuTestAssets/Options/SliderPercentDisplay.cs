/*
 * Shows a slider's value as a whole-number percentage in a text label, and briefly shows a percent
 * indicator after the slider moves. Start paints the current value and subscribes to changes. Each
 * change rewrites the text only when the rounded percent actually moves, and it records the
 * unscaled time. Update shows the indicator only once the component has been enabled for at least
 * PercentHandlerLifeTime seconds and the last change is no older than that. As a result, changes
 * made in the first second after enabling, including the one from Start, never show it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Options
{
    public class SliderPercentDisplay : MonoBehaviour
    {
        /// <summary>
        /// One window in seconds, used both as the quiet period after enabling and as how long the
        /// indicator stays after a change.
        /// </summary>
        private const float PercentHandlerLifeTime = 1f;

        public RectTransform PercentHandler;
        public Slider Slider;
        public Text PercentText;

        /// <summary>
        /// A -1 sentinel, so the first call always writes the text for any non-negative percent.
        /// </summary>
        private float lastPercent = -1f;
        //滑动条最后个改变时间
        private float lastValueChangeTime = -1f;
        private float enableTime;

        void Start()
        {
            OnSliderValueChanged(Slider.value);
            Slider.onValueChanged.AddListener(OnSliderValueChanged);
        }

        private void OnSliderValueChanged(float value)
        {
            // Rounding the ratio to two decimals limits the label to whole percents. For example,
            // value 0.456 with maxValue 1 gives 0.46 and then 46. Only maxValue is used, so
            // minValue is assumed to be 0.
            float percent = (float)System.Math.Round(value / Slider.maxValue, 2) * 100;
            if (System.Math.Abs(lastPercent - percent) > 0.1f)
            {
                PercentText.text = Mathf.RoundToInt(percent) + "%";
                lastPercent = percent;
            }
            // The time is stamped even when the text did not change, so small drags still keep the
            // indicator visible.
            lastValueChangeTime = Time.unscaledTime;
        }

        private void Update()
        {
            float lastValueChangeDiff = Time.unscaledTime - lastValueChangeTime;
            float enabledDiff = Time.unscaledTime - enableTime;
            //当控制菜单界面开启超过1秒，并且处于PercentHandlerLifeTime设定的时间内，展示。布局具有触发性，而不是单纯的由Hide -> Show
            bool show = enabledDiff >= PercentHandlerLifeTime && lastValueChangeDiff <= PercentHandlerLifeTime;
            //当开关当前与实际状态不一致时，取实际状态走
            if (show != PercentHandler.gameObject.activeSelf)
            {
                PercentHandler.gameObject.SetActive(show);
            }
        }

        //setting 界面打开时，关闭 % 显示通知
        private void OnEnable()
        {
            PercentHandler.gameObject.SetActive(false);
            enableTime = Time.unscaledTime;
        }
    }
}
