/*
 * Non-bean contract with two callbacks: after counted actions finish and when the boss dies.
 */
using Brarorix.Concept.Round.GameplayLog;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.Boss
{
    public interface IBossFinishAction
    {
        void OnFinishCountedActions();

        void OnBossDie();
    }
}
