/*
 * One-shot task that sends the player along Route. When SwarmCustomTarget is assigned, it also
 * passes that target's position to the player manager.
 */
using Brarorix.Concept.Round.Player;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class MovePlayerActionTask : BaseActionTask
    {
        public Transform[] Route;

        public Transform SwarmCustomTarget;
        
        public override void InitAction()
        {
            IPlayerManager playerManager = Context.GetBean<IPlayerManager>();
            playerManager.MoveOnRoute(Route);
            // Unity's implicit bool check is false for an unassigned or destroyed Transform, so no
            // custom target is set then.
            if (SwarmCustomTarget)
            {
                playerManager.SetCustomTarget(SwarmCustomTarget.position);
            }
        }
    }
}
