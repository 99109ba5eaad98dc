/*
 * Missions screen view: builds the lines, repaints the selected line, its info panel, the two
 * weapon info blocks and a progress slider, and toggles line and tasks highlights, navigation and
 * start buttons, a start timer and download state.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Missions
{
    public interface IMissionsView : IView, IBean
    {
        void InitLines(MissionsLine[] lines);

        void RepaintSelectedLine(MissionsLine line);

        void RepaintInfoPanel(
            MissionsLine line,
            int missionIndex,
            float reward,
            float power);

        /// <summary>
        /// Two overloads: one takes an explicit reward and power, this one only a reduceReward
        /// flag.
        /// </summary>
        void RepaintInfoPanel(MissionsLine line, int missionIndex, bool reduceReward);

        /// <summary>
        /// The weapon 1 and ReapaintWeapon2Info blocks take the same parameters, and hideUpgrade
        /// defaults to false in both.
        /// </summary>
        void RepaintWeapon1Info(
            bool infoStatus,
            Sprite weaponIcon,
            int power,
            bool enoughPower,
            bool hideUpgrade = false);

        void ReapaintWeapon2Info(
            bool infoStatus,
            Sprite weaponIcon,
            int power,
            bool enoughPower,
            bool hideUpgrade = false);

        void SetHighlightLineStatus(MissionsLine line, bool status);

        void SetPrevMissionButtonStatus(bool status);

        void SetNextMissionButtonStatus(bool status);

        void UpdateStartTimer(int timerValue, bool showTimer = false);

        void SetStartButtonStatus(bool status);

        /// <summary>
        /// progress defaults to -1 when not passed.
        /// </summary>
        void UpdateDownloadStatus(MissionsLine line, bool needDownload, float progress = -1);

        void RepaintLineProgressSlider(MissionsLine line, int lastPassedMissionIndex);

        void SetHighlightDailyTasksButton(bool isHighlighted);
    }
}
