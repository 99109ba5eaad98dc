/*
 * Interstitial wrapper: Show only logs, IsReady logs and always returns true, and LoadNew does
 * nothing.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Brarorix.Concept.Global.Ads
{
    internal class AdMobInterstitial : AbstractAdMob
    {
        private readonly string id;

        public AdMobInterstitial(string id)
        {
        }

        public void Show()
        {
            Debug.Log("====> AdMobInterstitial.Show");
        }

        public bool IsReady()
        {
            Debug.Log("====> AdMobInterstitial.IsReady");
            return true;
        }

        private void LoadNew()
        {
        }
    }
}
