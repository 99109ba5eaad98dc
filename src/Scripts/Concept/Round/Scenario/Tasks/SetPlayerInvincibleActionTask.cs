/*
 * One-shot task that passes the serialized isInvincible flag to the player manager, switching
 * invincibility on or off.
 */
using Brarorix.Concept.Round.Player;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class SetPlayerInvincibleActionTask : BaseActionTask
    {
        [SerializeField]
        private bool isInvincible;

        public override void InitAction()
        {
            IPlayerManager playerManager = Context.GetBean<IPlayerManager>();
            playerManager.SetInvincible(isInvincible);
        }
    }
}
