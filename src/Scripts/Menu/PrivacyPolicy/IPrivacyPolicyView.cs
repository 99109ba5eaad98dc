/*
 * Privacy policy view opened with an onAcceptCallback Action, plus accept, close and show-policy
 * clicks.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using System;
using UnityEngine;

namespace Brarorix.Concept.Menu.PrivacyPolicy
{
    public interface IPrivacyPolicyView : IView, IBean
    {
        void Open(Action onAcceptCallback);

        void AcceptButtonClicked();

        void CloseButtonClicked();

        void ShowPrivatePolicyClicked();
    }
}
