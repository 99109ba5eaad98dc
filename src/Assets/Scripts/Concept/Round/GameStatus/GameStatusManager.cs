/*
 * Keeps per-round tallies of kills, headshots and collected money by receiving gameplay event
 * callbacks and handing the totals out through getters. Only the money, kill and headshot
 * callbacks change state; every other event method has an empty body.
 */
using Brarorix.Concept.Round.Scenario;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.GameStatus
{
    [Singleton]
    public class GameStatusManager : MonoBehaviour, IGameStatusManager, IGameplayEvents
    {
        private int killCount;
        private int headshotCount;
        private int collectedMoney;

        /// <summary>
        /// Adds count exactly as given, so a negative count lowers the total.
        /// </summary>
        public void MoneyCollected(int count)
        {
            collectedMoney += count;
        }

        /// <summary>
        /// enemyType does not affect the tally; each call adds one.
        /// </summary>
        public void EnemyKilled(string enemyType)
        {
            killCount++;
        }

        public void HeadshotPerformed(string enemyType)
        {
            headshotCount++;
        }

        public void PlayerHPChanged(float newValue){}
        public void PlayerDie(){}
        public void PlayerReachedFinalRoutePoint(){}
        public void BossDie(){}
        public void BossReachedFinalRoutePoint(){}
        public void BossFinishActions(){}
        public void ScenarioEnd(){}


        public int GetKillCount()
        {
            return killCount;
        }

        public int GetHeadshotCount()
        {
            return headshotCount;
        }

        public int GetCollectedMoneyCount()
        {
            return collectedMoney;
        }
    }
}
