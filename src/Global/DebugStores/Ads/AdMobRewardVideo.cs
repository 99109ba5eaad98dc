/*
 * Rewarded video wrapper: Run, IsReady and Request only log, and IsReady always returns true.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Brarorix.Concept.Global.Ads
{
    internal class AdMobRewardVideo : AbstractAdMob
    {
        private readonly string id;
        private Action<AdsResult> rewardedCallback;

        public AdMobRewardVideo(string id)
        {
            this.id = id;
        }

        public void Run(Action<AdsResult> callback = null)
        {
            Debug.Log("====> AdMobRewardVideo.Run");
        }

        public bool IsReady()
        {
            Debug.Log("====> AdMobRewardVideo.IsReady==="  );
            return true;
        }

        public void Request()
        {
            Debug.Log("====> AdMobRewardVideo.Request===");
        }

        private void LoadNew()
        {
        }

        /// <summary>
        /// Invokes the stored callback at most once and then clears it, so a later result with
        /// nothing stored does nothing.
        /// </summary>
        private void RewardCallbackRezult(AdsResult result)
        {
            if (rewardedCallback != null)
            {
                rewardedCallback(result);
            }

            this.rewardedCallback = null;
        }
    }
}
