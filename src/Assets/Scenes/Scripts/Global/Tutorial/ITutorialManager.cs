/*
 * Tutorial bean: callers report each BaseTutorialAgent as resolved, processed, focused or losing
 * focus, can skip the tutorial and can ask whether one is showing.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Tutorial
{
    public interface ITutorialManager : IBean
    {
        //Tutorial agent resolver section
        void TutorialAgentResolved(BaseTutorialAgent agent);
        void TutorialAgentProcessed(BaseTutorialAgent agent);
        void TutorialAgentFocus(BaseTutorialAgent agent);
        void TutorialAgentFocusLost(BaseTutorialAgent agent);
        void SkipTutorial();
        bool IsTutorialShowing();
    }
}
