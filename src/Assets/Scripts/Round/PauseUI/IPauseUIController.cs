/*
 * Declares the pause controller and pause view contracts, each offering Resume and Quit.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.PauseUI
{
    public interface IPauseUIController: IUIController
    {
        void Resume();
        void Quit();
    }

    public interface IPauseView : IView
    {
        void Resume();
        void Quit();
    }
}
