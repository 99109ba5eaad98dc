/*
 * Debug form of a second ad provider: the interstitial methods and the reward ready check only
 * log, both ready checks always return true, and RunRewardAds does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Brarorix.Concept.Global.Ads
{
    internal class UnitiAds : AbstractAds
    {
        private string unityAdsRewardedZone;

        public UnitiAds(string id, string unityAdsRewardedZone)
        {
        }

        public void ShowInterstitial(Action<AdsResult> callback = null)
        {
            Debug.Log("====> UnitiAds.ShowInterstitial");

        }

        public bool IsInterstitialReady()
        {
            Debug.Log("====> UnitiAds.IsInterstitialReady");

            return true;
        }

        public void RunRewardAds(Action<AdsResult> callback = null)
        {
        }

        public bool IsRewardReady()
        {
            Debug.Log("====> UnitiAds.IsRewardReady");

            return true;
        }
    }
}
