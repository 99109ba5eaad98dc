/*
 * Bean that is handed the IView to return to and is told of back-button clicks.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.BackButton
{
    public interface IBackButtonManager : IBean
    {
        void SetBackPanel(IView view);

        void BackButtonClicked();
    }
}
