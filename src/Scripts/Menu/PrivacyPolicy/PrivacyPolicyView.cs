/*
 * Privacy policy pop-up that holds back a callback until the player accepts. Open(Action) stores
 * the callback. If the saved acceptance flag is already true, it accepts at once; otherwise it
 * shows the view. AcceptButtonClicked saves the flag before accepting, so later opens skip the
 * pop-up. The close and show-policy buttons only toggle the inner policy panel.
 */
using System;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.PrivacyPolicy
{
    public class PrivacyPolicyView : MonoBehaviour, IPrivacyPolicyView
    {
        [SerializeField] private GameObject privacyPolicyPanel;

        [Inject] private IPreferenceManager preferenceManager;

        /// <summary>
        /// Filled by Open(Action) and called by Accept, so Open(Action) must run before the accept
        /// button is pressed.
        /// </summary>
        private Action acceptCallback;

        public void Open(Action onAcceptCallback)
        {
            acceptCallback = onAcceptCallback;
            // The default of false means a player with no saved flag sees the pop-up.
            if (preferenceManager.LoadValue(PrivacyPolicyKeysContainer.PrivacyPolicyAcceptedKey, false))
            {
                Accept();
                return;
            }

            Open();
        }

        public void AcceptButtonClicked()
        {
            preferenceManager.SaveValue(PrivacyPolicyKeysContainer.PrivacyPolicyAcceptedKey, true);
            Accept();
        }

        public void CloseButtonClicked()
        {
            privacyPolicyPanel.SetActive(false);
        }

        public void ShowPrivatePolicyClicked()
        {
            privacyPolicyPanel.SetActive(true);
        }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        public void OnFocus()
        {
        }

        public void OnFocusLost()
        {
        }

        public IUIController GetCurrrentController()
        {
            return null;
        }

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        public ViewType GetViewType()
        {
            return ViewType.PopUp;
        }

        public bool IsOverlapFocus()
        {
            return true;
        }

        private void Accept()
        {
            Close();
            acceptCallback();
        }
    }
}
