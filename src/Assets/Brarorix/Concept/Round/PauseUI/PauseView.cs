/*
 * Pause screen: opening shows the round description from the info stash, closing clears it, and
 * its button handlers forward to the pause controller or open the options view.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.Utils;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Menu.Options;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;


namespace Brarorix.Concept.Round.PauseUI
{
    public class PauseView : BaseView, IPauseView
    {
        [Inject]
        private IPauseUIController pauseUiController;

        [Inject]
        private IOptionsView optionsView;

        [Inject]
        private IInfoStashManager infoStashManager;

        [SerializeField]
        private Text missionDescriptionText;

        public override void Open()
        {
            // Set before base.Open so the text is in place when the view's own opening runs.
            missionDescriptionText.text = infoStashManager.GetRoundDescription();
            base.Open();
        }

        public override void Close()
        {
            missionDescriptionText.text = string.Empty;
            base.Close();
        }

        /// <summary>
        /// Links this view to the controller whose OnOpen and OnClose manage pausing.
        /// </summary>
        public override IUIController GetCurrrentController()
        {
            return pauseUiController;
        }

        public override ViewType GetViewType()
        {
            return ViewType.Content;
        }

        public void Resume()
        {
            pauseUiController.Resume();
        }

        public void OptionsClick()
        {
            optionsView.Open();
        }

        public void Quit()
        {
            pauseUiController.Quit();
        }
    }
}
