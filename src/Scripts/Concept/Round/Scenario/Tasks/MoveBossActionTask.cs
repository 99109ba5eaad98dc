/*
 * One-shot task that hands the serialized transform route to the boss manager, which moves the
 * boss along it.
 */
using Brarorix.Concept.Round.Boss;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class MoveBossActionTask : BaseActionTask
    {
        [SerializeField]
        private Transform[] route;

        public override void InitAction()
        {
            IBossManager bossManager = Context.GetBean<IBossManager>();
            bossManager.MoveOnRoute(route);
        }
    }
}
