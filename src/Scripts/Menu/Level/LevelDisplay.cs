/*
 * Shows the player's level as "Lv.N" and a progress bar. The current values are drawn once after
 * injection and redrawn on each LevelChangeEvent.
 */
using Brarorix.Concept.Global;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Level
{
    public class LevelDisplay : MonoBehaviour, IPostResolved
    {
        public Text Level;

        public Slider Progress;

        [Inject]
        private ILevelManager levelManager;

        public void PostResolved()
        {
            UpdateDisplay(levelManager.GetLevel(), levelManager.GetProgress(), levelManager.GetThreshold());
            levelManager.AddListener(new LevelChangeEvent(), (levelEvent) =>
            {
                UpdateDisplay(levelEvent.Level, levelEvent.Progress, levelEvent.Threshold);
            });
        }

        private void UpdateDisplay(int currentLevel, float levelProgress, float levelThreshold)
        {
            this.Level.text = string.Format("Lv.{0}", currentLevel);

            // Max is set before value because Slider clamps value to its current range.
            Progress.maxValue = levelThreshold;
            Progress.value = levelProgress;
        }
    }
}
