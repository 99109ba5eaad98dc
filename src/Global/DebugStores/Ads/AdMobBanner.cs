/*
 * Banner wrapper that keeps its unit ID and only logs when toggled or asked to load; Toggle's log
 * includes the requested state.
 */
using UnityEngine;

namespace Brarorix.Concept.Global.Ads
{
    internal class AdMobBanner : AbstractAdMob
    {
        private readonly string id;

        public AdMobBanner(string id)
        {
            this.id = id;
        }

        public void Toggle(bool show)
        {
            Debug.Log("====> AdMobBanner.Toggle ==" + show);
        }

        private void LoadNew()
        {
            Debug.Log("====> AdMobBanner.LoadNew ==");
        }
    }
}
