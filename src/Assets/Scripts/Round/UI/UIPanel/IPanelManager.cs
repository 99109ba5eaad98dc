/*
 * Declares the panel bean: opens a view, optionally by path, closes it, fetches the current
 * content view and checks for open popups.
 */
using System;

using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.UIPanel
{
    public interface IPanelManager:IBean
    {
        void OpenPanel(IView view);
        void OpenPanel(IView view, string path);
        void ClosePanel(IView view);
        IView GetCurrentOpenedContentView();

        Boolean IsHaveOpenedPopup();
    }
}
