/*
 * Result view contract that shows a MissionReward and continues.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Result
{
    public interface IResultView : IView, IBean
    {
        void ShowResult(MissionReward reward);
        void Continue();
    }
}
