/*
 * Popup that shows the player's translated level, a progress bar and percentage toward the next
 * threshold, and a reward amount. Opening it also shows the ad banner and closing it hides the
 * banner. It has no UI controller of its own.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Menu.Level;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpView : BaseView, ILevelUpView
{
    [SerializeField] private Text LevelText;

    [SerializeField] private Text ProgressText;
    [SerializeField] private Slider ProgressSlider;

    [SerializeField] private Text RewardText;
    [Inject] private ILocalizationManager localizationManager;

    [Inject] private IAdsManager adsManager;

    public override IUIController GetCurrrentController()
    {
        return null;
    }

    public override ViewType GetViewType()
    {
        return ViewType.PopUp;
    }

    public void UpdateLevel(int level, float progress, float nextThreshold)
    {
        Debug.Log("====> LevelUpView.UpdateLevel==" + name);
        LevelText.text = localizationManager.Translate("LEVEL") + " " + level;
        ProgressSlider.maxValue = nextThreshold;
        ProgressSlider.value = progress;
        // For example, progress 5 against a threshold of 121 gives 4.13, which the F0 format
        // prints as "4%".
        float progressPercent = progress / nextThreshold * 100;
        ProgressText.text = string.Format("{0:F0}%", progressPercent);
    }

    public void UpdateReward(int rewardValue)
    {
        RewardText.text = string.Format("+{0}", rewardValue);
    }

    public void OkButtonClick()
    {
        Close();
    }

    public override void Open()
    {
        base.Open();
        // The banner is shown after the base open runs; Close hides it before the base close runs.
        adsManager.ToggleBanner(true);
    }

    public override void Close()
    {
        adsManager.ToggleBanner(false);
        base.Close();
    }
}
