/*
 * Level bean raising LevelChangeEvent: adds int experience and reports level, float progress and
 * float threshold.
 */
using Brarorix.Concept.Common;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Level
{
    public interface ILevelManager : IBean, IEventController<LevelChangeEvent>
    {
        int GetLevel();

        float GetProgress();

        float GetThreshold();

        void AddExp(int exp);
    }
}
