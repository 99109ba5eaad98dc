/*
 * The result popup for a lost round: it shows the ads banner after the base view opens and hides
 * it before the base view closes.
 */
using Brarorix.Concept.Global.Ads;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Result
{
    public class LoseView : ResultView, ILoseView
    {
        [Inject]
        private IAdsManager adsManager;

        public override void Open()
        {
            base.Open();
            adsManager.ToggleBanner(true);
        }

        public override void Close()
        {
            adsManager.ToggleBanner(false);
            base.Close();
        }
    }
}
