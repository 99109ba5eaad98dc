/*
 * One-shot task that hands the serialized isEnableAutoAttack flag to the shoot manager, turning
 * auto-attack on or off for the round.
 */
using Brarorix.Concept.Round.Shoot;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class EnableDisableAutoAttackActionTask : BaseActionTask
    {
        [SerializeField]
        private bool isEnableAutoAttack;

        public override void InitAction()
        {
            IShootManager shootManager = Context.GetBean<IShootManager>();
            shootManager.SetAutoAttackState(isEnableAutoAttack);
        }
    }
}
