/*
 * One-shot task that spawns the assigned boss through the boss manager, using the spawn point's
 * position and rotation. When selected in the editor, it draws a one-unit sphere at the spawn
 * point.
 */
using Brarorix.Concept.Round.Boss;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class SpawnBossActionTask : BaseActionTask
    {
        public BaseBoss Boss;

        [SerializeField]
        private Transform spawnPoint;

        public override void InitAction()
        {
            IBossManager bossManager = Context.GetBean<IBossManager>();
            bossManager.SpawnBoss(Boss, spawnPoint.position, spawnPoint.rotation);
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.Lerp(Color.red, Color.magenta, 0.5f);
            Gizmos.DrawSphere(spawnPoint.position, 1f);
        }
    }
}
