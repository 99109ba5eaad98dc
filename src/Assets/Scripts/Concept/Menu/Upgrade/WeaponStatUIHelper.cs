/*
 * Shows one weapon stat as text and, when both sliders are assigned, as a pair of bars for the
 * current and upgraded values.
 */
using Brarorix.Concept.Global.Weapons;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Upgrade
{
    public class WeaponStatUIHelper : MonoBehaviour
    {
        public WeaponStatType Type;
        public Text Value;
        public Slider CurrentSlider;
        public Slider UpgradedSlider;
        public string Format1 = "{0:F1}";
        public string Format2 = "{0:F1}{1}{2:F1}";

        public float MinDif = 0.1f;

        public void SetMaxValue(float maxValue)
        {
            if (CurrentSlider == null || UpgradedSlider == null)
            {
                return;
            }

            UpgradedSlider.maxValue = CurrentSlider.maxValue = maxValue;
        }

        /// <summary>
        /// A gain no larger than MinDif shows only the current value through Format1. Otherwise
        /// Format2 joins the current value, the divider and either the next value or the gain: 10
        /// and 12.5 with divider " +" give "10.0 +2.5" by default. A drop in value counts as no
        /// gain.
        /// </summary>
        public void UpdateStat(float currentValue, float nextValue, string divider, bool nextValueInsteadOfDif = false)
        {
            float dif = nextValue - currentValue;
            if (dif <= MinDif)
            {
                Value.text = string.Format(Format1, currentValue);
            }
            else
            {
                if (nextValueInsteadOfDif)
                {
                    Value.text = string.Format(Format2, currentValue, divider, nextValue);
                }
                else
                {
                    Value.text = string.Format(Format2, currentValue, divider, dif);
                }
            }

            if (CurrentSlider == null || UpgradedSlider == null)
            {
                return;
            }

            CurrentSlider.value = currentValue;
            UpgradedSlider.value = nextValue;
        }
    }
}
