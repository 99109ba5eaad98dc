/*
 * Ends a wait step once the player's HP meets the WaitedHP threshold. It checks the current HP
 * once at start, so a threshold that is already met ends the wait at once. It then checks again on
 * every HP change.
 */
using Brarorix.Concept.Round.Player;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class HPWaitTask : BaseWaitTask
    {
        [Header("True - ждать пока хп игрока больше WaitedHP", order = 0)]
        [Header("False - ждать пока хп игрока меньше WaitedHP", order = 1)]
        public bool IsGreater;
        public float WaitedHP;


        public override void InitWaiting()
        {
            IPlayerManager playerManager = Context.GetBean<IPlayerManager>();
            float currentHP = playerManager.GetCurrentPlayerHP();
            if (ConditionComplete(currentHP))
            {
                FinishWaiting();
            }
        }

        public override void PlayerHPChanged(float newValue)
        {
            base.PlayerHPChanged(newValue);
            if (ConditionComplete(newValue))
            {
                FinishWaiting();
            }
        }

        /// <summary>
        /// With IsGreater true the wait ends once HP is at or below WaitedHP, otherwise once it is
        /// at or above; equality ends it in both modes, e.g. WaitedHP 50 and HP 50.
        /// </summary>
        private bool ConditionComplete(float hp)
        {
            if (IsGreater)
            {
                return hp <= WaitedHP;
            }

            return hp >= WaitedHP;
        }
    }
}
