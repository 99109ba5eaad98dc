/*
 * Contract for banner, interstitial and rewarded ads. A rewarded run reports an AdsResult through
 * an optional callback, which defaults to null.
 */
using System;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Ads
{
    public interface IAdsManager: IBean
    {
        void ToggleBanner(bool show);
        
        void ShowInterstitial();

        bool IsInterstitialReady();

        void RunRewardAds(Action<AdsResult> callback = null);

        bool IsRewardReady();

        void MakeAdsFree();
    }
}
