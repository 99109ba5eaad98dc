/*
 * Finishes a wait once enough kills are counted, optionally of a single enemy type. It also
 * finishes when a timer reaches the timeout. The needed kill count is scaled by the remote-config
 * mob quantity, the same factor that enemy spawns use.
 */
using Brarorix.Concept.Global.RemoteConfig;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class KillWaitTask : BaseWaitTask
    {
        [SerializeField]
        private int needKillCount;

        [SerializeField]
        private bool useTargetEnemyType;

        private float timer;

        [SerializeField, SelectiveString("MobNames")]
        private string targetEnemyType;

        private int currentKilled;

        [SerializeField]
        private float timeout = 60;
        private int mobQuantity = 1;

        public override void InitWaiting()
        {
            currentKilled = 0;
            IRemoteConfigManager remoteConfig = Context.GetBean<IRemoteConfigManager>();
            // The remote-config value is read as a long and cast to int.
            mobQuantity = (int) remoteConfig.GetLongValue(RemoteConfigParameterName.MobQuantity);
        }
        public override void EnemyKilled(string enemyType)
        {
            if (useTargetEnemyType && enemyType != targetEnemyType)
            {
                return;
            }

            currentKilled++;
            // Example: needKillCount 5 with mob quantity 2 needs 10 counted kills.
            if (currentKilled >= needKillCount * mobQuantity)
            {
                FinishWaiting();
            }
        }

        /// <summary>
        /// Adds scaled frame time only while working. Reaching timeout, 60 seconds by default,
        /// finishes the wait with the same outcome as reaching the kill count.
        /// </summary>
        private void Update()
        {
            if (!IsWorking)
            {
                return;
            }

            timer += Time.deltaTime;
            if (timer >= timeout)
            {
                FinishWaiting();
            }
        }
    }
}
