/*
 * Controller lifecycle for open, close and focus changes. It repeats IFocusHandler's methods
 * without extending it.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Common.BaseUIClasses
{
    public interface IUIController: IBean
    {
        void OnOpen();
        void OnClose();

        void OnFocus();
        void OnFocusLost();
    }
}
