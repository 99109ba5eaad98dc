/*
 * Tracks kill streaks, where kills no more than 3 seconds apart extend one streak. It reports
 * Combo3, Combo5 or Combo10 when a streak reaches exactly that count. When a streak lapses, it
 * adds the highest tier reached (10, 5 or 3) to a running total.
 */
using UnityEngine;
using Brarorix.Concept.Round.GameUI;

namespace Brarorix.Concept.Round.Scenario
{
    public class MultikillCounter
    {
        /// <summary>
        /// Maximum gap in seconds between kills for them to belong to one streak.
        /// </summary>
        private const float multikillDeltaTime = 3.0f;

        //FinalCount starts from 3, because it counts total progress of all multikills, not only the last one
        int totalMultikillCount = 0;
        int multikillInARowCount = 0;
        float lastKillTime = 0;

        public MultiKillLevel KillTriggered()
		{
            // Example: kills at 10, 11 and 12 s make a streak of 3 and return Combo3. A kill at 20
            // s finds an 8 s gap, banks 3 into the total and starts a new streak of 1.
            if (Time.time - lastKillTime > multikillDeltaTime)
            {
                if (multikillInARowCount >= 10)
                    totalMultikillCount += 10;
                else if (multikillInARowCount >= 5)
                    totalMultikillCount += 5;
                else if (multikillInARowCount >= 3)
					totalMultikillCount += 3;

                multikillInARowCount = 0;
            }
			++multikillInARowCount;
            lastKillTime = Time.time;
			
            // Only exact counts match, so the 4th or 11th kill of a streak returns None, and a
            // streak of 15 reports Combo10 once.
            switch(multikillInARowCount)
            {
                case 3: 
                    return MultiKillLevel.Combo3;
                case 5:
                    return MultiKillLevel.Combo5;
                case 10:
                    return MultiKillLevel.Combo10;
            }
			
            return MultiKillLevel.None;
		}

        public int FinalizeAndGetCount()
        {
            // Zeroing the last kill time makes the gap check pass once Time.time exceeds 3
            // seconds, which banks the pending streak. The call also starts a new streak of one at
            // the current time.
            lastKillTime = 0;
            KillTriggered();
            return totalMultikillCount;
        }
	}
}
