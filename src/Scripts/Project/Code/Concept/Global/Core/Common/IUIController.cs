using Brarorix.Injectro.Core;
using Brarorix.Injectro.Uninject;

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
