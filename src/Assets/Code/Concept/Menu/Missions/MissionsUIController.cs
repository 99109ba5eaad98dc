/*
 * Drives the missions map screen. On opening it reads the available mission lines and hands them
 * to the view, checks each line's scene download state and progress, and selects either the line
 * whose ID is in the info stash or the first line. Selecting a line picks a round and repaints the
 * info panel, weapon slots, arrows and start button; support lines use a size index from the
 * missions manager instead of a round. Download requests queue in linesInDownloadState and are
 * polled by a slow-update tick, which also refreshes the challenge cooldown timer. Starting a
 * round spends energy, fills the info stash and loading view, then loads the round scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.DailyTasks;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.Loading;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.NetworkResources;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.Energy;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Concept.Menu.LowPower;
using Brarorix.Concept.Menu.Reward;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Concept.Menu.Missions
{
	[Singleton]
	public class MissionsUIController : BaseUIController, IMissionsUIController
	{
		/// <summary>
		/// Period handed to the slow-update driver built in Awake; that one tick polls both queued
		/// downloads and the challenge timer.
		/// </summary>
		private const float UpdateRoundsDownloadingPeriod = 0.2f;
        
		/// <summary>
		/// Crystal amount added for a finished rewarded ad and shown in the reward popup.
		/// </summary>
		[SerializeField]
		private int GemsCountForAds;
        
		[Inject]
		private IMissionsView currentView;
		[Inject]
		private ILoadSceneManager loadSceneManager;
		[Inject]
		private ILoadingView loadingView;
		[Inject]
		private IInfoStashManager infoStashManager;
		[Inject]
		private IMissionsManager missionsManager;
		[Inject]
		private IGoodsManager goodsManager;
		[Inject]
		private ILowPowerView lowPowerView;
		[Inject]
		private IEnergyManager energyManager;
		[Inject]
		private IDailyTasksManager dailyTasksManager;
		[Inject]
		private ILocalizationManager localizationManager;
		[Inject]
		private IWeaponManager weaponManager;
		[Inject]
		private IGunShopView gunShopView;
		[Inject]
		private IAdsManager adsManager;
		[Inject]
		private IRewardView rewardView;
		[Inject]
		private IEnergyView energyView;
		[Inject]
		private IAnalyticsManager analyticsManager;
        
		/// <summary>
		/// Lines whose scene download was requested. LineDownloadClicked refuses duplicates, and an
		/// entry leaves once its scene is ready or a DownloadErrorException is caught.
		/// </summary>
		private readonly List<MissionsLine> linesInDownloadState = new List<MissionsLine>();

		/// <summary>
		/// Index into currentLine.Rounds for the round on screen. For support lines ShowMission
		/// overwrites it with the manager's size index.
		/// </summary>
		private int currentMissionIndex;

		private MissionsLine currentLine;
		/// <summary>
		/// Refilled on each OnOpen. OnOpen falls back to element 0, so at least one line is
		/// expected.
		/// </summary>
		private MissionsLine[] avaibleLines;

		private SlowUpdateProc slowUpdateProc;
		
		public override void OnOpen()
		{
			base.OnOpen();

			avaibleLines = missionsManager.GetAvaibleMissionsLines().ToArray();
			currentView.InitLines(avaibleLines);
            
			for (int i = 0; i < avaibleLines.Length; i++)
			{
				MissionsLine line = avaibleLines[i];

				// Passing false only queries readiness and starts no download, so each line shows
				// either ready or the download prompt.
				ControllRoundDownload(line, false);
				ControllLineProgressSlider(line);
			}

			// -1 means no line was stored. When several lines share the ID, the last match wins.
			int lineIDFromStash = infoStashManager.GetLineID();

			MissionsLine targetLine = null;
			if (lineIDFromStash != -1)
			{
				for (int i = 0; i < avaibleLines.Length; i++)
				{
					MissionsLine line = avaibleLines[i];

					if (line.LineID == lineIDFromStash)
					{
						targetLine = line;
					}
				}
			}

			ShowLine(targetLine ?? avaibleLines[0]);
		}

		public override void OnFocus()
		{
			base.OnFocus();

			currentView.SetHighlightDailyTasksButton(dailyTasksManager.IsHaveUntakedReward());
		}

		public void MissionsLineClicked(MissionsLine line)
		{
			Debug.Log("====> MissionsUIController.MissionsLineClicked");
            
			ShowLine(line);
		}

		public void LineDownloadClicked(MissionsLine line)
		{
			Debug.Log("====> MissionsUIController.LineDownloadClicked");
            
			if (linesInDownloadState.Contains(line))
			{
				return;
			}

			linesInDownloadState.Add(line);
		}

		public void ChangeMission(bool toRight)
		{
			Debug.Log("====> MissionsUIController.ChangeMission");
            
			// Steps one round and clamps to the line's bounds. From index 0, stepping left gives
			// -1, which clamps back to 0; on a 5-round line, index 4 stepping right stays at 4.
			int dir = !toRight ? -1 : 1;
			currentMissionIndex += dir;
			currentMissionIndex = Mathf.Clamp(currentMissionIndex, 0, currentLine.Rounds.Length - 1);
			ShowMission(currentLine, currentMissionIndex);
		}

		public void StartClicked()
		{
			Debug.Log("====> MissionsUIController.StartClicked");
            
			// Energy is checked before weapon power, so a player short on both sees the energy
			// view first. The round starts only when both checks pass.
			Round currentRound = currentLine.Rounds[currentMissionIndex];
			if (!IsEnoughEnergyForRound(currentRound))
			{
				energyView.Open();
				return;
			}
            
			if (!IsEnoughPowerForRound(currentRound))
			{
				lowPowerView.Open();
				return;
			}

			StartCurrentRound();
		}

		public void TutorialShopClicked()
		{
			Debug.Log("====> MissionsUIController.TutorialShopClicked");
            
			gunShopView.OpenOnWeapon(4);
		}

		public void FreeGemsForVideoClick()
		{
			Debug.Log("====> MissionsUIController.FreeGemsForVideoClick ==" + name);
			adsManager.RunRewardAds(OnRewardAdsFinished);
		}

		/// <summary>
		/// Makes no energy or power checks itself; StartClicked runs those before calling it.
		/// </summary>
		public void StartCurrentRound()
		{
			Round currentRound = currentLine.Rounds[currentMissionIndex];

			int roundPower;
			// Support rounds take their power from the manager's current reward, truncated to int
			// (12.9 becomes 12). Other lines use the round's PowerNeed.
			if (currentLine.LineType == MissionsLineType.Support)
			{
				int sizeIndex;
				float time;
				float reward;
				missionsManager.GetCurrentSupportLineInfo(out sizeIndex, out time, out reward);
				roundPower = (int)reward;
			}
			else
			{
				roundPower = currentRound.PowerNeed;
			}

			// Energy is spent before anything is stashed or loaded.
			energyManager.ChangeEnergy(-currentRound.EnergyCost);

			// Stores the round's identity, task, description, power and weapon overrides in the
			// info stash. OnOpen reads a line ID back from the same stash.
			infoStashManager.SetLineID(currentLine.LineID);
			infoStashManager.SetLineType(currentLine.LineType);
			infoStashManager.SetRoundID(currentRound.ID);
			infoStashManager.SetRoundStatus(RoundStatus.None);
			infoStashManager.SetRoundTask(localizationManager.Translate(currentRound.MainTaskKey));
			infoStashManager.SetRoundDescription(localizationManager.Translate(currentRound.DescriptionKey));
			infoStashManager.SetRoundPower(roundPower);
			infoStashManager.SetOverridedWeaponsInfo(currentRound.OverridedWeapons);
            
			loadingView.SetLoadingBackground(currentRound.LoadingBackground);
			loadingView.SetMissionText(localizationManager.Translate(currentRound.DescriptionKey));

			// A round with an empty analytics key sends no level-started event.
			if (currentRound.AnalyticsKey != string.Empty)
			{
				analyticsManager.SendEventReliable(AnalyticsEventType.LevelStarted, currentRound.AnalyticsKey);
			}

			// Single mode replaces all currently loaded scenes with the round scene.
			loadSceneManager.LoadSceneAsync(currentRound.RoundScene, LoadSceneMode.Single);
		}
        
		private bool IsEnoughEnergyForRound(Round round)
		{
			int energyCost = round.EnergyCost;
			return energyManager.GetEnergyCount() >= energyCost;
		}
        
		/// <summary>
		/// The weapons come from currentLine and currentMissionIndex. The check passes as soon as
		/// any one non-null weapon reaches the round's PowerNeed; an empty or all-null set fails.
		/// </summary>
		private bool IsEnoughPowerForRound(Round round)
		{
			WeaponConfig[] equippedWeapons = GetRoundWeapons(currentLine, currentMissionIndex);
			bool result = false;
			foreach (WeaponConfig weaponConfig in equippedWeapons)
			{
				if (weaponConfig != null && IsWeaponEnoughPower(weaponConfig, round))
				{
					result = true;
					break;
				}
			}
			return result;
		}

		private void Awake()
		{
			// Wraps OnSlowUpdate with the polling period. FixedUpdate below advances it, so
			// download polling and the timer run from the fixed-step loop.
			slowUpdateProc = new SlowUpdateProc(OnSlowUpdate, UpdateRoundsDownloadingPeriod);
		}

		private void FixedUpdate()
		{
			slowUpdateProc.ProceedOnFixedUpdate();
		}

		private void OnSlowUpdate()
		{
			UpdateLinesDownloading();
			UpdateChallengeTimer();
		}

		private void OnRewardAdsFinished(AdsResult result)
		{
			// Skipped or failed ads grant nothing. Only a Finished result adds crystals, opens the
			// reward popup and counts the video for daily tasks.
			if (result != AdsResult.Finished)
			{
				return;
			}
            
			goodsManager.Crystalls += GemsCountForAds;
			rewardView.OpenWithSingleReward(GoodsType.Crystalls, GemsCountForAds);
			dailyTasksManager.VideoWatched();
		}
        
		private void UpdateLinesDownloading()
		{
			// Iterates backwards so that a Remove inside the loop does not shift entries still to
			// be visited.
			for (int i = linesInDownloadState.Count - 1; i >= 0; i--)
			{
				MissionsLine currentLine = linesInDownloadState[i];

				bool stillDownloading = true;
				// Starts as true so that after a caught error, which already removes the line, the
				// removal below is skipped.
				try
				{
					stillDownloading = ControllRoundDownload(currentLine, true);
				}
				catch (DownloadErrorException ex)
				{
					Debug.Log(ex);
					// Re-queries without starting a download, so the line's label returns to the
					// download prompt.
					ControllRoundDownload(currentLine, false);
					linesInDownloadState.Remove(currentLine);
				}

				if (!stillDownloading)
				{
					// The start button is refreshed only when the finished line is the one on
					// screen.
					if (currentLine == this.currentLine)
					{
						ControllStartButton(currentLine, currentMissionIndex);
					}
					linesInDownloadState.Remove(currentLine);
				}
			}
		}

		private void UpdateChallengeTimer()
		{
			// Does nothing unless the screen is open, since OnSlowUpdate calls this on every tick.
			if (!IsOpened)
			{
				return;
			}
            
			int timerValue = missionsManager.ChallengeRemainingCooldown();
			// The cooldown is read for any line type, but the timer text is visible only on
			// challenge lines.
			currentView.UpdateStartTimer(timerValue, currentLine.LineType == MissionsLineType.Challenge);
		}

		private void ShowLine(MissionsLine line)
		{
			// Support lines set currentLine before ShowMission and other lines set it after.
			// ShowMission works only from its line argument. The 0 passed here is replaced inside
			// ShowMission by the manager's size index.
			if (line.LineType == MissionsLineType.Support)
			{
				currentView.RepaintSelectedLine(line);
				currentLine = line;
				ShowMission(line, 0);
			}
			else
			{
				currentMissionIndex = GetLastAvaibleLineRound(line);
				currentView.RepaintSelectedLine(line);
				ShowMission(line, currentMissionIndex);
				currentLine = line;

				// Called directly so the cooldown text is correct at once instead of after the
				// next slow tick.
				UpdateChallengeTimer();
			}
		}
        
		private void ShowMission(MissionsLine line, int missionIndex)
		{
			// For support lines, the info panel and start button use the manager's size index
			// rather than missionIndex, and both arrows are hidden. The weapon slots still use
			// missionIndex.
			if (line.LineType == MissionsLineType.Support)
			{
				int sizeIndex;
				float time;
				float reward;
				missionsManager.GetCurrentSupportLineInfo(out sizeIndex, out time, out reward);
				currentMissionIndex = sizeIndex;

				currentView.RepaintInfoPanel(line, sizeIndex, time, reward);
				currentView.SetPrevMissionButtonStatus(false);
				currentView.SetNextMissionButtonStatus(false);
				RepaintEquippedWeaponsInfo(line, missionIndex);
				ControllStartButton(line, sizeIndex);
			}
			else
			{
				// The reward is shown reduced only when the line type asks for it and this round
				// is already passed.
				bool reduceReward = missionsManager.IsNeedReduceRewardOnReplay(line.LineType) &&
				                     missionsManager.IsRoundPassed(line.Rounds[missionIndex].ID);
                
				currentView.RepaintInfoPanel(line, missionIndex, reduceReward);
				ControllPrevAndNextButtons(line, missionIndex);
				RepaintEquippedWeaponsInfo(line, missionIndex);
				ControllStartButton(line, missionIndex);
			}
		}

		/// <summary>The weapons that the round is played with: a challenge line's own, else the player's equipped ones.</summary>
		private WeaponConfig[] GetRoundWeapons(MissionsLine line, int missionIndex)
		{
			WeaponConfig[] equippedWeapons;

			if (line.LineType == MissionsLineType.Challenge)
			{
				// Challenge rounds bring their own weapons. The loop expects at most two
				// overrides, and any slot without an override stays null, so
				// RepaintEquippedWeaponsInfo shows it as empty.
				equippedWeapons = new WeaponConfig[2];
				
				//overriden weapon slots are fixed at 2.
				for (int i = 0; i < line.Rounds[missionIndex].OverridedWeapons.Length; i++)
				{
					equippedWeapons[i] = weaponManager.GetWeapon(line.Rounds[missionIndex].OverridedWeapons[i].WeaponID, line.Rounds[missionIndex].OverridedWeapons[i].WeaponUpgrades);
				}
			}
			else
			{
				// Other lines use the player's equipped set as returned; a null entry marks an
				// empty slot.
				equippedWeapons = goodsManager.GetEquippedWeapons();
			}

			return equippedWeapons;
		}

		private void RepaintEquippedWeaponsInfo(MissionsLine line, int missionIndex)
		{
			WeaponConfig[] equippedWeapons = GetRoundWeapons(line, missionIndex);
            
			for (int i = 0; i < equippedWeapons.Length; i++)
			{
				WeaponConfig weaponConfig = equippedWeapons[i];
				bool hasWeapon = weaponConfig != null;

				Sprite icon = null;
				int power = 0;
				bool enoughPower = false;

				if (hasWeapon)
				{
					icon = weaponConfig.MonochromeSprite;
					power = (int)weaponConfig[WeaponStatType.Power];
					enoughPower = IsWeaponEnoughPower(weaponConfig, line, missionIndex);
				}

				// Index 0 and 1 map to the view's two weapon panels. A null slot hides its panel,
				// with no icon and 0 power. Challenge lines also hide the upgrade buttons.
				switch (i)
				{
					case 0:
						currentView.RepaintWeapon1Info(hasWeapon, icon, power, enoughPower, line.LineType == MissionsLineType.Challenge);
						break;
                    
					case 1:
						currentView.ReapaintWeapon2Info(hasWeapon, icon, power, enoughPower, line.LineType == MissionsLineType.Challenge);
						break;
                    
					default:
						// Extra slots beyond two are only logged, not drawn.
						Debug.LogWarning("Only 2 weapon slots allowed.");
						break;
				}
			}
		}

		private bool IsWeaponEnoughPower(WeaponConfig config, Round round)
		{
			int missionPower = round.PowerNeed;
			// The comparison is inclusive: power 50 against a PowerNeed of 50 passes.
			return config[WeaponStatType.Power] >= missionPower;
		}
		
		private bool IsWeaponEnoughPower(WeaponConfig config, MissionsLine line, int missionIndex)
		{
			Round targetRound = line.Rounds[missionIndex];
			return IsWeaponEnoughPower(config, targetRound);
		}

		/// <summary>
		/// Walks rounds from the start until the first unpassed one and returns the index after the
		/// last passed round; 5 rounds with the first 2 passed gives 2. When all rounds are passed,
		/// main and support lines clamp to the last index (4). Challenge lines instead take
		/// Random.Range(0, 5), whose int upper bound is exclusive, so the result is 0 to 4. Each
		/// call draws anew, so two calls can return different rounds.
		/// </summary>
		private int GetLastAvaibleLineRound(MissionsLine line)
		{
			int result = 0;
            
			for (int i = 0; i < line.Rounds.Length; i++)
			{
				Round round = line.Rounds[i];
				if (!missionsManager.IsRoundPassed(round.ID))
				{
					break;
				}

				result = i + 1;

				if (line.LineType == MissionsLineType.Challenge)
				{
					if (result > line.Rounds.Length - 1)
					{
						result = UnityEngine.Random.Range(0, line.Rounds.Length);
					}
				}
				else
				{
					result = Mathf.Clamp(result, 0, line.Rounds.Length - 1);
				}
			}
			return result;
		}
        
		private void ControllPrevAndNextButtons(MissionsLine line, int missionIndex)
		{
			// Arrows appear only on main lines. Prev shows when not on the first round. Next shows
			// when not on the last round and the shown round is passed, so the player cannot move
			// beyond an unpassed round.
			bool prevStatus = line.LineType == MissionsLineType.Main && missionIndex != 0;
			currentView.SetPrevMissionButtonStatus(prevStatus);
            
			bool nextStatus = line.LineType == MissionsLineType.Main && line.Rounds.Length - 1 != missionIndex && missionsManager.IsRoundPassed(line.Rounds[missionIndex].ID);
			currentView.SetNextMissionButtonStatus(nextStatus);
		}
        
		/// <summary>
		/// Checks the scene of the line's furthest available round and passes startDownload on to
		/// SceneIsReady. Only with startDownload true is the progress forwarded; otherwise -1 tells
		/// the view to show the download prompt. Returns true while the scene still needs
		/// downloading.
		/// </summary>
		private bool ControllRoundDownload(MissionsLine line, bool startDownload)
		{
			int lastRoundIndex = GetLastAvaibleLineRound(line);
			Round round = line.Rounds[lastRoundIndex];
			float downloadProgress;

			bool needDownload = !loadSceneManager.SceneIsReady(round.LocationScene, out downloadProgress, startDownload);
			currentView.UpdateDownloadStatus(line, needDownload, startDownload ? downloadProgress : -1);
            
			return needDownload;
		}
        
		private void ControllStartButton(MissionsLine line, int missionIndex)
		{
			Round round = line.Rounds[missionIndex];
			bool sceneIsReady = loadSceneManager.SceneIsReady(round.LocationScene);
			// Challenge lines also need a cooldown of zero or less; other line types ignore the
			// cooldown.
			bool notInCooldownState = line.LineType != MissionsLineType.Challenge || !(missionsManager.ChallengeRemainingCooldown() > 0);
			currentView.SetStartButtonStatus(sceneIsReady && notInCooldownState);
		}
        
		private void ControllLineProgressSlider(MissionsLine line)
		{
			// Normally one below the available round: 5 rounds with 2 passed gives available 2 and
			// last passed 1. When the available index is the final round and that round is passed
			// (whole line done), it counts as passed too, giving 4.
			int lastRoundIndex = GetLastAvaibleLineRound(line);
            
			int lastPassedRoundIndex = lastRoundIndex - 1;
			if (lastRoundIndex == line.Rounds.Length - 1 && missionsManager.IsRoundPassed(line.Rounds[lastRoundIndex].ID))
			{
				lastPassedRoundIndex = lastRoundIndex;
			}
            
			currentView.RepaintLineProgressSlider(line, lastPassedRoundIndex);
		}
	}
}
