/*
 * One-shot task that asks the swarm manager to spawn enemies of MobName at Position. It passes the
 * spawn effect and area size, and multiplies the count by the remote-config mob quantity. The same
 * factor scales kill waits.
 */
using Brarorix.Concept.Global.RemoteConfig;
using Brarorix.Concept.Round.Swarm;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class SpawnEnemiesActionTask : BaseActionTask
    {
        public int Count;
        public Transform Position;
        public float SpawnAreaSize;

        /// <summary>
        /// The scenario manager reads this name from every spawn task to list the mob types the
        /// scenario uses.
        /// </summary>
        [SelectiveString("MobNames")]
        public string MobName = string.Empty;

        [SelectiveString("VisualEffect")]
        public string SpawnEffect = string.Empty;

        private int mobQuantity = 1;

        public override void InitAction()
        {
            ISwarmManager swarmManager = Context.GetBean<ISwarmManager>();
            IRemoteConfigManager remoteConfig = Context.GetBean<IRemoteConfigManager>();
            mobQuantity = (int)remoteConfig.GetLongValue(RemoteConfigParameterName.MobQuantity);
            // Example: Count 3 with mob quantity 2 spawns 6 enemies.
            swarmManager.SpawnEnemy(MobName, Position.position, Position.rotation, Count * mobQuantity, SpawnEffect, SpawnAreaSize);
        }

        /// <summary>
        /// Editor gizmo: a red sphere at Position whose radius is SpawnAreaSize; it is skipped when
        /// no Position is assigned.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            if (Position == null)
            {
                return;
            }

            Gizmos.color = Color.red;
            Gizmos.DrawSphere(Position.position, SpawnAreaSize);
        }
    }
}
