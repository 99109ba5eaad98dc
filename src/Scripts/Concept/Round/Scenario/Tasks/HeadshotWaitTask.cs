/*
 * Counts headshots from the moment the wait starts and finishes once the count reaches
 * targetHeadshotCount. It can count only one enemy type when that filter is set.
 */
using Brarorix.Concept.Round.Shoot;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class HeadshotWaitTask : BaseWaitTask
    {
        [SerializeField]
        private int targetHeadshotCount;

        [SerializeField]
        private bool useTagretEnemyType;

        [SerializeField, SelectiveString("MobNames")]
        private string targetEnemyType;

        private int currentHeadshotCount;

        public override void InitWaiting()
        {
            currentHeadshotCount = 0;
        }

        public override void HeadshotPerformed(string enemyType)
        {
            // With the filter on, headshots on any other type are not counted.
            if (useTagretEnemyType && enemyType != targetEnemyType)
            {
                return;
            }

            currentHeadshotCount++;
            // Example: target 3 means the third counted headshot finishes the wait. A target of 0
            // or less still needs one counted headshot, because the check runs only after a
            // headshot.
            if (currentHeadshotCount >= targetHeadshotCount)
            {
                FinishWaiting();
            }
        }
    }
}
