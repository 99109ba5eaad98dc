/*
 * Pause controller: opening stops time-scaled game time and pauses sound, closing restores both,
 * and quitting closes first and then loads the configured quit scene in place of the loaded ones.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Menu.Options;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.UIPanel;
using Brarorix.Injectro.Core;
using UnityEngine.SceneManagement;


namespace Brarorix.Concept.Round.PauseUI
{
    [Singleton]
    public class PauseUIController : BaseUIController, IPauseUIController
    {
        [SelectiveString("SceneNames")] public string QuitSceneName;

        [Inject]
        private ILoadSceneManager loadSceneManager;

        [Inject]
        private IPanelManager panelManager;

        [Inject]
        private IPauseView pauseView;

        [Inject]
        private IGameView gameView;

        [Inject]
        private ISoundManager soundManager;

        public override void OnOpen()
        {
            base.OnOpen();
            // A time scale of 0 stops time-scaled updates and physics steps until OnClose sets it
            // to 1, not to any earlier value.
            UnityEngine.Time.timeScale = 0f;
            soundManager.SetPause(true);
        }

        public override void OnClose()
        {
            base.OnClose();
            UnityEngine.Time.timeScale = 1f;
            soundManager.SetPause(false);
        }

        public void Resume()
        {
            gameView.Open();
        }

        public void Quit()
        {
            // Time.timeScale is global and survives scene loads, so it is reset before leaving.
            OnClose();
            loadSceneManager.LoadSceneAsync(QuitSceneName, LoadSceneMode.Single, false);
        }
    }
}
