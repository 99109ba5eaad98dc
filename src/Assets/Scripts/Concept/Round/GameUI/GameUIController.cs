/*
 * Acts as the HUD front for the game view, passing on boss HP, crosshair, combo, blood, timer,
 * ability and log requests, and runs two jobs every frame. It counts down a single timed,
 * localized message. It also keeps up to five danger indicators for nearby enemies that are beside
 * or behind the camera and takes back indicators for enemies that drop out. The same pass picks an
 * enemy the player may turn toward and sets the turn button from that.
 */
using System.Collections.Generic;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.PauseUI;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Round.GameplayLog;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.GameUI
{
    [Singleton]
    public class GameUIController : BaseUIController, IGameUIController
    {
        /// <summary>
        /// Radius around the player for the enemy query; it also scales indicator alpha, which
        /// falls from 1 at the player to 0 at this distance.
        /// </summary>
        private const float MinDistanceForIndicator = 30f;
        /// <summary>
        /// The dot thresholds compare the enemy-to-player direction with camera forward: above -0.2
        /// shows an indicator, and above 0.1 also allows turning.
        /// </summary>
        private const float MinDotResultForIndicate = -0.2f;
        private const int MaxIndicatorsCount = 5;
        private const float MinDotResultForTurn = 0.1f;
        /// <summary>
        /// Seconds at or below which ShowTime asks the view to highlight the timer.
        /// </summary>
        private const int MinTimeForHiglight = 10;
        
        [Inject] private IGameView gameView;
        [Inject] private IPauseView pauseView;
        [Inject] private ISwarmManager swarmManager;
        [Inject] private IPlayerManager playerManager;
        [Inject] private ICameraManager cameraManager;
        [Inject] private ILocalizationManager localizationManager;

        private int nearestEnemyIDForTurn;
        private float messageTimer;
        private bool hasActiveMessage;
        
        private readonly List<int> lastNearEnemies = new List<int>();
        /// <summary>
        /// Filled by reference from the swarm query each frame; lastNearEnemies holds the previous
        /// frame's result.
        /// </summary>
        private List<int> newNearEnemies = new List<int>();
        
        public void Pause()
        {
            pauseView.Open();
        }

        public int GetEnemyIDForTurn()
        {
            return nearestEnemyIDForTurn;
        }

        public void ShowBossHPDisplay(float maxHP, string bossName)
        {
            gameView.ShowBossHPDisplay(maxHP, bossName);
        }

        public void HideBossHPDisplay()
        {
            gameView.HideBossHPDisplay();
        }

        public void UpdateBossHPDisplay(float currentHP)
        {
            gameView.UpdateBossHPDisplay(currentHP);
        }

        public void SetCrosshairScatter(float value)
        {
            gameView.SetCrosshairScatter(value);
        }
        public void SetCrosshairState(bool isAimed)
        {
            gameView.SetCrosshairState(isAimed);
        }

        public void RaiseHeadshotMessage()
        {
            gameView.RaiseHeadshotMessage();
        }

        public void RaiseMultiKillMessage(MultiKillLevel comboCount)
        {
            gameView.RaiseMultiKillMessage(comboCount);
        }
        
        public void ShowMessage(string messageKey, float displayTime)
        {
            // Only one message is shown at a time: a new one replaces any active one and restarts
            // the timer.
            if (hasActiveMessage)
            {
                gameView.DestroyMessage();
            }

            hasActiveMessage = true;
            messageTimer = displayTime;
            gameView.ShowMessage(localizationManager.Translate(messageKey));
        }
        
        public void EmitBlood()
        {
            gameView.EmitBlood();
        }

        public void ToggleTimer(bool status)
        {
            gameView.ToggleTimer(status);
        }

        public void ShowTime(float time)
        {
            gameView.ShowTime(time, time <= MinTimeForHiglight);
        }
        public void SetAbilityCoolDown(Vector2 coolDown)
        {
            gameView.SetAbilityCoolDown((coolDown));
        }
        
        public void ShowGameplayLog(LogMessageObject logMessage, Vector3 screenPos)
        {
            gameView.ShowGameplayLog(logMessage, screenPos);
        }
        
        public void SwithAblityButtonToCooldownSlider(bool toButton)
        {
            gameView.SwithAblityButtonToCooldownSlider(toButton);
        }
        
        private void Update()
        {
            UpdateDangerIndicators();
            UpdateMessage();
        }

        private void UpdateMessage()
        {
            if (!hasActiveMessage)
            {
                return;
            }
            
            messageTimer -= Time.deltaTime;
            
            if (messageTimer <=0) 
            {
                gameView.DestroyMessage();
                hasActiveMessage = false;
            }
        }

        private void UpdateDangerIndicators()
        {
            newNearEnemies.Clear();

            Vector3 playerPosition = playerManager.GetCurrentPlayerPosition();
            
            swarmManager.GetEnemiesIDInRadius(playerPosition, MinDistanceForIndicator, ref newNearEnemies);

            int indicatorsCount = 0;

            bool isTurnUpdated = false;
            
            // -1 means no enemy qualifies for turning this frame; otherwise it holds the first
            // enemy, in query order, that passes the turn threshold.
            nearestEnemyIDForTurn = -1;
            
            for (var i = 0; i < newNearEnemies.Count; i++)
            {
                int enemyID = newNearEnemies[i];
                
                EnemyContainerInfo enemyInfo = swarmManager.GetEnemyContainerInfoByID(enemyID);
                Vector3 cameraForward = cameraManager.GetGameCameraForward();
                
                if (!IsNeedIndicator(playerPosition, enemyInfo.Position, cameraForward, out bool isCanTurn))
                {
                    continue;
                }
                
                // Enemies repainted this frame are taken off the previous list, so whatever
                // remains had an indicator last frame but not this one.
                if(lastNearEnemies.Contains(enemyID))
                {
                    lastNearEnemies.Remove(enemyID);
                }

                float distance = Vector3.Distance(playerPosition, enemyInfo.Position);
                float zRotation = GetIndicatorZRotation(playerPosition, cameraForward, enemyInfo.Position);
                float alpha = GetIndicatorAlpha(distance);
                
                gameView.RepaintDangerousIndicator(enemyID, zRotation, alpha);

                if (!isTurnUpdated)
                {
                    if (isCanTurn)
                    {
                        isTurnUpdated = true;
                        nearestEnemyIDForTurn = enemyID;   
                    }
                }
                
                indicatorsCount++;
                
                if (indicatorsCount >= MaxIndicatorsCount)
                {
                    break;
                }
            }

            // These leftovers hand their indicators back to the view.
            for (var i = 0; i < lastNearEnemies.Count; i++)
            {
                int enemyID = lastNearEnemies[i];
                gameView.ReturnDangerousIndicator(enemyID);
            }
            
            lastNearEnemies.Clear();
            // Stores the whole query result as next frame's previous list, including enemies
            // skipped by the dot test or by the five-indicator cap.
            lastNearEnemies.AddRange(newNearEnemies);
            gameView.SetTurnButtonStatus(isTurnUpdated); 
        }
        
        private bool IsNeedIndicator(Vector3 playerPos, Vector3 enemyPos, Vector3 cameraForward, out bool isCanTurn)
        {
            // Points from enemy to player, so with a unit forward an enemy directly behind the
            // camera gives a dot of 1 and one directly ahead gives -1. One exactly to the side
            // gives 0, which shows an indicator but does not allow turning.
            Vector3 directon = (playerPos - enemyPos).normalized;
            float result = Vector3.Dot(directon, cameraForward);
            isCanTurn = result > MinDotResultForTurn;
            return result > MinDotResultForIndicate;
        }

        private float GetIndicatorZRotation(Vector3 cameraPos, Vector3 cameraForward, Vector3 targetPosition)
        {
            Vector3 direciton = (targetPosition - cameraPos).normalized;
            
            Vector2 projected = new Vector2(direciton.x, direciton.z);
            Vector2 forwardProjected = new Vector2(cameraForward.x, cameraForward.z);

            // Unsigned angle from 0 to 180 on the ground plane; the sign of the cross product's z
            // picks the side. With forward (0,1) and the enemy at (1,0), z is 1, so 90 becomes
            // 270; at (-1,0) z is -1 and the angle stays 90.
            float angle = Vector2.Angle(projected, forwardProjected);
            
            if (Vector3.Cross(projected, forwardProjected).z > 0)
            {
                angle = 360f - angle;
            }

            return angle;
        }

        private float GetIndicatorAlpha(float distance)
        {
            // Linear fade with distance: an enemy 12 units away gives (30 - 12) / 30 = 0.6.
            return (MinDistanceForIndicator - distance) / MinDistanceForIndicator;
        }
    }
}
