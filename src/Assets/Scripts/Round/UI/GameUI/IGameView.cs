/*
 * Declares multi-kill levels, numbered in steps of 100 from zero, and the in-round game view
 * contract. The view handles pause, mission text, danger indicators addressed by id, the boss HP
 * bar, and crosshair scatter and aim state. It also shows headshot, combo and plain messages,
 * blood, the timer, UI markers keyed by id, the ability cooldown and gameplay log popups at a
 * screen position.
 */
using System;

using UnityEngine;

using Brarorix.Concept.Round.GameUI.Displays;
using Brarorix.Concept.Round.GameplayLog;
using Brarorix.Concept.Round.UIMark;

using Brarorix.Concept.Common.BaseUIClasses;

namespace Brarorix.Concept.Round.GameUI
{
	public enum MultiKillLevel
	{
		None = 0,
		Combo3 = 100,
		Combo5 = 200,
		Combo10 = 300
	}

	public interface IGameView: IView
	{
		void Pause();
		void SetMissionText(string message);
		void SetTurnButtonStatus(bool status);
		void RepaintDangerousIndicator(int indicatorID, float indicatorRotation, float indicatorAlpha);
		void ReturnDangerousIndicator(int indicatorID);

		void ShowBossHPDisplay(float maxHP, string bossName);
		void HideBossHPDisplay();
		void UpdateBossHPDisplay(float currentHP);
		void SetCrosshairScatter(float value);

		void RaiseHeadshotMessage();
		void RaiseMultiKillMessage(MultiKillLevel comboLevel);
		void ShowMessage(string message);
		void DestroyMessage();
		void EmitBlood();

		void ToggleTimer(bool status);
		void ShowTime(float time, bool higlight);

		void AddUIMarker(int id, UIMarkBase prefab, Action onClick = null);
		void UpdateUIMarker(int id, Vector3 position);
		void DisableUIMarker(int id);
		void SetCrosshairState(bool isAimed);

		void SetAbilityCoolDown(Vector2 coolDown);
		void SwithAblityButtonToCooldownSlider(bool toButton);

		void ShowGameplayLog(LogMessageObject logMessage, Vector3 screenPos);
	}
}
