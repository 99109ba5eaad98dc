/*
 * Groups one banner, one interstitial and one rewarded video, each created from its own unit ID,
 * and forwards every public call to the matching object. Ready checks come from those objects, and
 * failure checks come from the AbstractAds fail counter they inherit.
 */
using System;
using UnityEngine;

namespace Brarorix.Concept.Global.Ads
{
    internal class AdMob
    {
        private readonly AdMobBanner adMobBanner;
        private readonly AdMobInterstitial adMobInterstitial;
        private readonly AdMobRewardVideo adMobRewardVideo;

        public AdMob(
            string addMobAppId,
            string bannerId,
            string interstitialId,
            string rewardId)
        {
            this.adMobBanner = new AdMobBanner(bannerId);
            this.adMobInterstitial = new AdMobInterstitial(interstitialId);
            this.adMobRewardVideo = new AdMobRewardVideo(rewardId);
        }

        public void ToggleBanner(bool show)
        {
            this.adMobBanner.Toggle(show);
        }

        /// <summary>
        /// Turns true after three recorded failures of the interstitial.
        /// </summary>
        public bool IsInterstitialFailed()
        {
            return this.adMobInterstitial.IsFailed();
        }

        public void ShowInterstitial()
        {
            adMobInterstitial.Show();
        }

        /// <summary>
        /// AdMobInterstitial.IsReady always answers true.
        /// </summary>
        public bool IsInterstitialReady()
        {
            return this.adMobInterstitial.IsReady();
        }

        public bool IsRewardFailed()
        {
            return this.adMobRewardVideo.IsFailed();
        }

        public bool IsRewardReady()
        {
            return this.adMobRewardVideo.IsReady();
        }

        public void RunReward(Action<AdsResult> callback)
        {
            this.adMobRewardVideo.Run(callback);
        }

        public void RequestReward()
        {
            this.adMobRewardVideo.Request();
        }
    }
}
