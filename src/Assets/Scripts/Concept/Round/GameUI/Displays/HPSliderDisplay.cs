/*
 * Shows the player's HP on a slider, painting once after injection, repainting on each HP change
 * event and skipping the write when the value is unchanged.
 */
using Brarorix.Concept.Round.Player;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;
using Brarorix.Concept.Common;

namespace Brarorix.Concept.Round.GameUI.Displays
{
    public class HPSliderDisplay : MonoBehaviour, IPostResolved
    {
        [Inject] private IPlayerManager playerManager;

        private Slider slider;

        private float displayedValue = -1;
        
        public void PostResolved()
        {
            slider = GetComponent<Slider>();
            
            // The maximum is the HP at setup time, so the bar starts full and any higher HP is
            // clamped by the slider.
            slider.maxValue = playerManager.GetCurrentPlayerHP();

            OnHPChange();
            playerManager.AddListener(new PlayerHPChangedEvent(), baseEvent => OnHPChange(), EventContextType.Scene);

        }

        private void OnHPChange()
        {
            var value = playerManager.GetCurrentPlayerHP();
            if (value != displayedValue)
            {
                slider.value = value;
                displayedValue = value;
            }
        }
    }
}
