using System;
using UnityEngine;

namespace Brarorix.Concept.Global
{
    /// <summary>
    /// Runs an action once every period seconds of game time, counted over the frames of the Update or FixedUpdate
    /// that pumps it.
    /// </summary>
    public class SlowUpdateProc
    {
        private readonly Action action;
        private readonly float period;
        private float elapsedTime;

        public SlowUpdateProc(Action action, float period)
        {
            this.action = action;
            this.period = period;
        }

        public void ProceedOnFixedUpdate()
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime < period)
            {
                return;
            }

            elapsedTime -= period;
            action();
        }
    }
}
