/*
 * Pumps a SlowUpdateProc with a one-second period after each engine frame and counts how often its
 * action runs.
 */
using Brarorix.Concept.Global;
using NUnit.Framework;
using UnityEngine;

namespace Brarorix.Tests.Global
{
    public class SlowUpdateProcTests : TestPlayer
    {
        [Test]
        public void The_action_runs_once_a_period_of_the_game_time_that_pumps_it()
        {
            int runs = 0;
            SlowUpdateProc proc = new SlowUpdateProc(() => runs++, 1f);

            // The first 75 frames are expected to pass exactly one period, and the 125 frames in
            // all to pass two.
            for (int frame = 0; frame < 75; frame++)
            {
                EngineLoop.Frame();
                proc.ProceedOnFixedUpdate();
            }
            Assert.That(runs, Is.EqualTo(1));
            for (int frame = 0; frame < 50; frame++)
            {
                EngineLoop.Frame();
                proc.ProceedOnFixedUpdate();
            }

            Assert.That(runs, Is.EqualTo(2));
        }
    }
}
