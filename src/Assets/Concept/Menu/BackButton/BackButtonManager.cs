/*
 * Handles the back action for the menu: Update polls the Escape key while no tutorial is showing
 * and calls BackButtonClicked, which does nothing while a popup is open. A panel registered with
 * SetBackPanel is opened once and then forgotten. Without one, the home view is opened; when home
 * is already the current content view, a localized confirmation dialog offers to quit, and
 * quitting saves preferences before exiting through the Android Java bridge.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using static Brarorix.Concept.Global.KeysContainer;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.Tutorial;
using Brarorix.Concept.Menu.Home;
using Brarorix.Concept.Menu.YesOrNoDialog;
using Brarorix.Concept.Round.UIPanel;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.BackButton
{
    [Singleton]
    public class BackButtonManager : MonoBehaviour, IBackButtonManager
    {
        [Inject]
        private IHomeView homeView;
        [Inject]
        private IPanelManager panelManager;
        [Inject]
        private IYesOrNoPopupView YesNoView;
        [Inject]
        private ILocalizationManager localizationManager;
        [Inject]
        private IPreferenceManager preferenceManager;
        [Inject]
        private ITutorialManager tutorialManager;

        private IView backPanel;

        /// <summary>
        /// Only the latest view is kept, and the next back action uses it up.
        /// </summary>
        public void SetBackPanel(IView view)
        {
            backPanel = view;
        }

        public void BackButtonClicked()
        {
            if (panelManager.IsHaveOpenedPopup())
            {
                return;
            }
           
            if (backPanel == null)
            {
                if (panelManager.GetCurrentOpenedContentView() == homeView)
                {
                    string title = localizationManager.Translate("QUIT THE GAME");
                    string message = localizationManager.Translate("ARE YOU SURE?");
                    string cancelText = localizationManager.Translate("NO");
                    string confirmText = localizationManager.Translate("YES");
                    // Quit runs only through this dialog callback, never directly from the back
                    // action.
                    YesNoView.OpenWithMessage(title, message, null, Quit, cancelText, confirmText);
                }
                else
                {
                    homeView.Open();
                }
            }
            else
            {
                backPanel.Open();
                // Cleared so the following back action falls through to the home or quit logic.
                backPanel = null;
            }
        }

        private void Quit()
        {
            preferenceManager.EmergencySave();
            Debug.Log("====> BackButtonManager.Quit");
            preferenceManager.EmergencySave();
            AndroidJavaClass javaClass = new AndroidJavaClass("com.kdivs.KdTool");
            javaClass.CallStatic("exit");
        }

        private void Update()
        {
            // Back presses are ignored while the tutorial is showing.
            if (Input.GetKeyDown(KeyCode.Escape) && !tutorialManager.IsTutorialShowing())
            {
                BackButtonClicked();
            }
        }
    }
}
