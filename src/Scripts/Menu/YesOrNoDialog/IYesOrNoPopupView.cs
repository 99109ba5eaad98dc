/*
 * Yes-or-no popup view: opens with header and body text and two Action callbacks, optionally with
 * titles for both buttons, or as a not-enough-currency popup, for gems when asked; it forwards
 * first and second button clicks.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using System;

namespace Brarorix.Concept.Menu.YesOrNoDialog
{
    public interface IYesOrNoPopupView : IView, IBean
    {
        void OpenWithMessage(string headerText, string mainText, Action firstAction, Action secondAction);

        void OpenWithMessage(string headerText, string mainText, Action firstAction, Action secondAction, string firstTitle, string secondTitle);

        void OpenNotEnoghCurrencyPopup(bool gems = false);

        void FirstButtonClicked();

        void SecondButtonClicked();
    }
}
