/*
 * Renders the missions map screen and forwards its button clicks to the missions controller.
 * InitLines takes one pooled item per mission line, pins it at the line's normalized map position
 * and records it in two dictionaries. One dictionary maps clicks to lines; the other maps the
 * controller's repaint calls to items. Close returns every item to the pool and clears both maps.
 * The other public methods are setters the controller calls for the info panel, weapon slots,
 * download labels, progress sliders, arrows, start button and cooldown timer.
 */
using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Menu.BackButton;
using Brarorix.Concept.Menu.DailyTasks;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Concept.Menu.IAP;
using Brarorix.Concept.Menu.Loadout;
using Brarorix.Concept.Menu.Upgrade;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Missions
{
	public class MissionsView : BaseView, IMissionsView
	{
		[Inject]
		private IMissionsUIController controller;
		[Inject]
		private IPoolManager poolManager;
		[Inject]
		private ILocalizationManager localizationManager;
		[Inject]
		private ILoadoutView loadoutView;
		[Inject]
		private IBackButtonManager backButtonManager;
		[Inject]
		private IGunShopUIController gunShopUIController;
		[Inject]
		private IDailyTasksView dailyTasksView;
		[Inject]
		private IUpgradeView upgradeWiew;
		[Inject]
		private IIAPView iapView;
		[Inject]
		private IAdsManager adsManager;
		
		public Text MissionsCountInLineText;
        
		public Button PrevMissionButton;
		public Button NextMissionButton;
        
		public Text MissionPowerText;

		public RectTransform Weapon1InfoPanel;
		public Image Weapon1Icon;
		public Text Weapon1PowerText;
		public Button Weapon1UpgradeButton;

		public RectTransform Weapon2InfoPanel;
		public Image Weapon2Icon;
		public Text Weapon2PowerText;
		public Button Weapon2UpgradeButton;
        
		public Text MissionDescriptionText;

		public Image[] EnergyBarImages;
		public Image[] StarsBarImages;

		public Text RewardText;
        
		public Button StartButton;
		public Text StartTimerText;
        
		/// <summary>
		/// Localization key translated for the download label when no progress value is given.
		/// </summary>
		private static string DownloadMessageKey = "PRESS TO DOWNLOAD";

		[Space]
		public MissionsLineUIItem LineItemPrefab;
        
		public RectTransform LinesPlace;

		public Animator DailyTasksButtonAnimator;

		public Sprite SelectedItemPinSprite;
		public Sprite SelectedItemFillerSprite;

		public Color WeaponEnoughPowerColor;
		public Color WeaponNotEnoughPowerColor;
        
		public Button GemsForVideoButton;

		private MissionsLineUIItem selectedUIItem;

		private MissionsLine displayedMissionsLine;

		/// <summary>
		/// Mirror images of each other: InitLines adds to both and DeInit clears both. Add throws
		/// on a line or item registered twice, so DeInit must run before the lines are initialized
		/// again.
		/// </summary>
		private readonly Dictionary<MissionsLineUIItem, MissionsLine> itemUIToLine = new Dictionary<MissionsLineUIItem, MissionsLine>();
		private readonly Dictionary<MissionsLine, MissionsLineUIItem> lineToitemUI = new Dictionary<MissionsLine, MissionsLineUIItem>();
        
		public override void Open()
		{
			base.Open();
            
			// The back button returns to the loadout view.
			backButtonManager.SetBackPanel(loadoutView);

			GemsForVideoButton.interactable = adsManager.IsRewardReady();
			
			Debug.Log("====> 这个位置是 屏蔽页面删看视频领取免费钻石 MissionsView.Open");
			// The button is hidden here whatever readiness was set on the line above.
			GemsForVideoButton.gameObject.active = false;
			
			// Static call into an Android Java class. StartButtonClick makes the same call with a
			// different last argument.
			AndroidJavaObject jo = new AndroidJavaClass("com.kdivs.KdTool");
			jo.CallStatic("showKds", "native", 3);
		}

		public override void Close()
		{
			base.Close();
            
			// Returning the items here lets the next InitLines register the same lines without
			// duplicate-key errors.
			DeInit();
		}

		public override IUIController GetCurrrentController()
		{
			return controller;
		}

		public override ViewType GetViewType()
		{
			return ViewType.Content;
		}
        
		public void InitLines(MissionsLine[] lines)
		{
			foreach (MissionsLine missionsLine in lines)
			{
				MissionsLineUIItem uiLine = poolManager.GetFromPool(LineItemPrefab);
				uiLine.transform.SetParent(LinesPlace);
				uiLine.transform.localScale = Vector3.one;
				uiLine.transform.localPosition = Vector3.zero;

				// Equal min and max anchors pin the item to a single point, given as a fraction of
				// LinesPlace. A zero anchoredPosition puts it exactly there, so (0.5, 0.5) centres
				// it.
				RectTransform lineTransform = (RectTransform)uiLine.transform;
				lineTransform.anchorMin = missionsLine.NormalizedPositionOnMap;
				lineTransform.anchorMax = missionsLine.NormalizedPositionOnMap;
				lineTransform.anchoredPosition = Vector2.zero;
				uiLine.Init(this, missionsLine.LineName, missionsLine.LineIcon);
                
				itemUIToLine.Add(uiLine, missionsLine);
				lineToitemUI.Add(missionsLine, uiLine);
			}
		}

		public void RepaintSelectedLine(MissionsLine line)
		{
			// Unselects the previous item first, so only one line looks selected. The lookup below
			// throws for a line that was not passed to InitLines.
			if (selectedUIItem != null)
			{
				selectedUIItem.UnSelectItem();
			}
			MissionsLineUIItem uiItem = lineToitemUI[line];
			uiItem.SelectItem(line.SelectedLineBaseIcon, SelectedItemPinSprite, SelectedItemFillerSprite, line.SelectedLineIcon);
			selectedUIItem = uiItem;
		}

		public void RepaintInfoPanel(MissionsLine line, int missionIndex, bool reduceReward)
		{
			Round round = line.Rounds[missionIndex];
            
			// Counter is one-based: index 2 on a 5-round line shows 3/5.
			MissionsCountInLineText.text = (missionIndex + 1) + "/" + line.Rounds.Length;

			MissionDescriptionText.text = localizationManager.Translate(round.DescriptionKey);
			MissionPowerText.text = round.PowerNeed.ToString();

			int reward = round.Reward;
			// Integer division, so a reward of 25 shows as 2 and anything under 10 shows as 0.
			if (reduceReward)
			{
				reward /= 10;
			}
			RewardText.text = reward.ToString();
            
			RepaintEnergyBar(round.EnergyCost);
			RepaintDifficultStarsBar(round.Difficult);
		}

		/// <summary>
		/// Used for support lines. It clears the round counter and shows the third argument
		/// truncated in the reward text and the fourth truncated in the power text. Description,
		/// energy and stars still come from the round at missionIndex.
		/// </summary>
		public void RepaintInfoPanel(MissionsLine line, int missionIndex, float reward, float power)
		{
			Round currentRound = line.Rounds[missionIndex];

			MissionsCountInLineText.text = string.Empty;

			MissionDescriptionText.text = localizationManager.Translate(currentRound.DescriptionKey);
			MissionPowerText.text = ((int)power).ToString();

			int rewardInt = (int)reward;
			RewardText.text = rewardInt.ToString();

			RepaintEnergyBar(currentRound.EnergyCost);
			RepaintDifficultStarsBar(currentRound.Difficult);
		}
        
		public void RepaintWeapon1Info(bool infoStatus, Sprite weaponIcon, int power, bool enoughPower, bool hideUpgrade = false)
		{
			Weapon1InfoPanel.gameObject.SetActive(infoStatus);
			Weapon1Icon.sprite = weaponIcon;
			Weapon1PowerText.text = power.ToString();
			// The power text colour shows whether this weapon meets the round's requirement.
			Weapon1PowerText.color = !enoughPower ? WeaponNotEnoughPowerColor : WeaponEnoughPowerColor;
			Weapon1UpgradeButton.gameObject.SetActive(!hideUpgrade);
		}

		public void ReapaintWeapon2Info(bool infoStatus, Sprite weaponIcon, int power, bool enoughPower, bool hideUpgrade = false)
		{
			Weapon2InfoPanel.gameObject.SetActive(infoStatus);
			Weapon2Icon.sprite = weaponIcon;
			Weapon2PowerText.text = power.ToString();
			Weapon2PowerText.color = !enoughPower ? WeaponNotEnoughPowerColor : WeaponEnoughPowerColor;
			Weapon2UpgradeButton.gameObject.SetActive(!hideUpgrade);
		}

		public void UpdateDownloadStatus(MissionsLine line, bool needDownload, float progress = -1)
		{
			MissionsLineUIItem targetLineUIItem = lineToitemUI[line];
            
			targetLineUIItem.SetNeedDownload(needDownload);
            
			string text;
			// -1 marks "not downloading". Any other value is a 0 to 1 fraction shown as a percent
			// rounded to two decimals, so 0.4567 becomes 45.67%.
			if (progress == -1)
			{
				text = localizationManager.Translate(DownloadMessageKey);
			}
			else
			{
				text = System.Math.Round(100 * progress, 2) + "%";
			}
			
			targetLineUIItem.SetDownloadText(text);
		}

		public void RepaintLineProgressSlider(MissionsLine line, int lastPassedMissionIndex)
		{
			MissionsLineUIItem targetLineUIItem = lineToitemUI[line];
			if (line.LineType == MissionsLineType.Support)
			{
				targetLineUIItem.HideProgressBar();
				return;
			}

			// Shows passed rounds over the total: last passed index 1 on a 5-round line gives 2 of
			// 5, and -1 (nothing passed) gives 0.
			targetLineUIItem.SetLineProgress(lastPassedMissionIndex + 1, line.Rounds.Length);
		}

		public void SetHighlightDailyTasksButton(bool isHighlighted)
		{
			DailyTasksButtonAnimator.SetBool("Animated", isHighlighted);
		}

		public void SetHighlightLineStatus(MissionsLine line, bool status)
		{
			lineToitemUI[line].SetHighlightItem(status);
		}
        
		public void SetPrevMissionButtonStatus(bool status)
		{
			// The arrows are shown or hidden rather than disabled.
			PrevMissionButton.gameObject.SetActive(status);
		}

		public void SetNextMissionButtonStatus(bool status)
		{
			NextMissionButton.gameObject.SetActive(status);
		}
        
		public void UpdateStartTimer(int timerValue, bool showTimer = false)
		{
			StartTimerText.gameObject.SetActive(showTimer);
            
			// For an int, at or below Epsilon means zero or less, which shows the translated
			// available text. Otherwise the seconds are split into hours, minutes and seconds, so
			// 3725 becomes 01:02:05.
			StartTimerText.text = timerValue <= Mathf.Epsilon ?
				localizationManager.Translate("AVAILABLE!") :
				string.Format("{0:00}:{1:00}:{2:00}", timerValue / 3600, (timerValue % 3600) / 60, (timerValue % 3600) % 60);
		}
        
		public void SetStartButtonStatus(bool status)
		{
			// The start button stays visible; only its interactable state changes.
			StartButton.interactable = status;
		}

		public void ItemClicked(MissionsLineUIItem item)
		{
			Debug.Log("====> MissionsView.ItemClicked===" + item);
			// The item must have been registered by InitLines, otherwise the lookup throws.
			MissionsLine line = itemUIToLine[item];
			controller.MissionsLineClicked(line);
		}

		public void ItemDownloadClicked(MissionsLineUIItem item)
		{
			Debug.Log("====> MissionsView.ItemDownloadClicked===" + item);
			MissionsLine line = itemUIToLine[item];
			controller.LineDownloadClicked(line);
		}

		public void NextMissionClick()
		{
			Debug.Log("====> MissionsView.NextMissionClick===");
            
			controller.ChangeMission(true);
		}

		public void PreviousMissionClick()
		{
			Debug.Log("====> MissionsView.PreviousMissionClick===");
            
			controller.ChangeMission(false);
		}

		public void UpgradeWeapon1Click()
		{
			Debug.Log("====> MissionsView.UpgradeWeapon1Click===");
            
			// Slots 0 and 1 match the first and second weapon panels the controller fills.
			upgradeWiew.OpenOnEquipedSlot(0);
		}

		public void UpgradeWeapon2Click()
		{
			Debug.Log("====> MissionsView.UpgradeWeapon2Click===");
            
			upgradeWiew.OpenOnEquipedSlot(1);
		}

		public void StartButtonClick()
		{
			Debug.Log("====> MissionsView.StartButtonClick===");
            
			controller.StartClicked();
			
			AndroidJavaObject jo = new AndroidJavaClass("com.kdivs.KdTool");
			jo.CallStatic("showKds", "native", 1);
		}

		public void FreeGemsForVideoClick()
		{
			Debug.Log("====> MissionsView.FreeGemsForVideoClick===" + name);

			controller.FreeGemsForVideoClick();
		}

		public void DailyTaskClick()
		{
			Debug.Log("====> MissionsView.DailyTaskClick===");
            
			dailyTasksView.Open();
		}

		public void RewardClick()
		{
			Debug.Log("====> MissionsView.RewardClick===");
		}

		public void FreeGemsForShareClick()
		{
			Debug.Log("====> MissionsView.FreeGemsForShareClick===");
            
			iapView.Open(IAPViewTab.Gems);
		}

		public void EquipItemsClick()
		{
			Debug.Log("====> MissionsView.EquipItemsClick===");
            
			loadoutView.Open();
		}
        
		public void TutorialShopButtonClick()
		{
			Debug.Log("====> MissionsView.TutorialShopButtonClick===");

			controller.TutorialShopClicked();
		}
        
		private void RepaintEnergyBar(int energyCost)
		{
			for (int i = 0; i < EnergyBarImages.Length; i++)
			{
				// Shows the first energyCost images. With five images, cost 3 enables indexes 0 to
				// 2; cost 0 hides all of them, and a cost beyond the array length shows all of
				// them.
				EnergyBarImages[i].gameObject.SetActive(i <= energyCost - 1);
			}
		}

		private void RepaintDifficultStarsBar(int difficult)
		{
			for (int i = 0; i < StarsBarImages.Length; i++)
			{
				// Same rule as the energy bar, with the difficulty value as the count.
				StarsBarImages[i].gameObject.SetActive(i <= difficult - 1);
			}
		}

		private void DeInit()
		{
			// Each item is de-initialized before it goes back to the pool. The maps are cleared
			// only after the loop, because changing a dictionary during enumeration throws.
			foreach (KeyValuePair<MissionsLineUIItem,MissionsLine> pair in itemUIToLine)
			{
				pair.Key.DeInit();
				poolManager.ReturnToPool(pair.Key);
			}

			itemUIToLine.Clear();
			lineToitemUI.Clear();
		}
	}
}
