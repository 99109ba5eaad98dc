/*
 * In-round HUD controller bean: pause, an enemy id for the turn, a boss HP display shown with its
 * max and name then updated and hidden, crosshair scatter and aim state, headshot, multi-kill and
 * keyed messages, blood, a timer, ability cooldown as a Vector2 and a gameplay log message at a
 * screen position.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Round.GameplayLog;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.Playables;

namespace Brarorix.Concept.Round.GameUI
{
    public interface IGameUIController : IUIController, IBean
    {
        void Pause();

        int GetEnemyIDForTurn();

        void ShowBossHPDisplay(float maxHP, string bossName);

        void HideBossHPDisplay();

        void UpdateBossHPDisplay(float currentHP);

        void SetCrosshairScatter(float value);

        void RaiseHeadshotMessage();

        void RaiseMultiKillMessage(MultiKillLevel comboCount);

        void ShowMessage(
            string messageKey,
            float displayTime);

        void EmitBlood();

        void ToggleTimer(bool status);

        void ShowTime(float time);

        void SetCrosshairState(bool isAimed);

        void SetAbilityCoolDown(Vector2 coolDown);
        void SwithAblityButtonToCooldownSlider(bool toButton);

        void ShowGameplayLog(LogMessageObject logMessage, Vector3 screenPos);
    }
}
