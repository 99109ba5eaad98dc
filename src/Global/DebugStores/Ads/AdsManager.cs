/*
 * Singleton ads service for IAdsManager in debug form: most calls only log, and both ready checks
 * always return true. Rewarded ads are the exception: RunRewardAds stores the callback and starts
 * a video through a static Android Java call, and ZjzRewardAdsSuccess turns a reply into
 * AdsResult.Finished. MakeAdsFree records the no-ads state in memory and in preferences.
 */
using System;
using UnityEngine;
using Brarorix.Injectro.Core;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.MainThread;
using Brarorix.Concept.Global.Analytics;

namespace Brarorix.Concept.Global.Ads
{
    [Singleton]
    [PostResolveDependency(typeof(IPreferenceManager), typeof(IAnalyticsManager))]
    public class AdsManager : MonoBehaviour, IAdsManager, IPostResolved
    {
        [Inject]
        private Preference.IPreferenceManager preferenceManager;
        [Inject]
        private IMainThreadExecutor mainThreadExecutor;
        [Inject]
        private IAnalyticsManager analyticsManager;

        [Header("Android")]

        [SerializeField]
        private string unityAppIdAndroid;

        [Space]
        [SerializeField]
        private string addMobAppIdAndroid;

        [Space]
        [SerializeField]
        private string addMobBannerIdAndroid;

        [SerializeField]
        private string addMobInterstitialIdAndroid;

        [SerializeField]
        private string addMobRewardedIdAndroid;


        [Space]
        [Header("iOS")]
        [SerializeField]
        private string unityAppIdIos;

        [Space]
        [SerializeField]
        private string addMobAppIdIos;

        [Space]
        [SerializeField]
        private string addMobBannerIdIos;

        [SerializeField]
        private string addMobInterstitialIdIos;

        [SerializeField]
        private string addMobRewardedIdIos;

        [SerializeField]
        private AbstractAdMob.MaxAdContentRating maxAdContentRating;

        [Space]
        [SerializeField]
        private string unityAdsRewardedZone;
        private AdMob adMob;
        private UnitiAds unityAds;

        /// <summary>
        /// Minimum gaps in seconds, compared with Time.time, between interstitials and between
        /// rewards.
        /// </summary>
        public const float InterstitialShowMinTime = 120;
        public const float RewardShowMinTime = 120;

        private bool isNoAds;
        private bool isTagForChildDirectedTreatment;

        private bool bannerToggled;

        private bool admobBannerIsSuccess = false;
        private bool admobRewardedIsOk = false;

        /// <summary>
        /// Both start at zero, so the time checks below stay false until Time.time passes 120
        /// seconds.
        /// </summary>
        private float interstitialLastTime;
        private float rewardLastTime;

        private string adMobRWAnalyticId;
        private string adMobFSAnalyticId;
        private string unityAnalyticId;

        private Action<AdsResult> rewardCallback;


        public void PostResolved()
        {
            Debug.Log("====> AdsManager.PostResolved");

        }

        public void ToggleBanner(bool show)
        {
            Debug.Log("====> AdsManager.ToggleBanner=="+show);
        }

        public void ShowInterstitial()
        {
            Debug.Log("====> AdsManager.ShowInterstitial==" );
        }

        public bool IsInterstitialReady()
        {
            Debug.Log("====> AdsManager.IsInterstitialReady=="  );
            return true;
        }

        public void RunRewardAds(Action<AdsResult> callback)
        {
            rewardCallback = callback;
            // The last argument joins this GameObject's name with the name of the public reply
            // method below and a tag.
            new AndroidJavaClass("com.kdivs.KdTool").CallStatic("showKds", "video", 6, name + ",ZjzRewardAdsSuccess,reward");
        }

        /// <summary>
        /// Receives the string reply and passes Finished to the callback stored by RunRewardAds; a
        /// null callback is skipped.
        /// </summary>
        public void ZjzRewardAdsSuccess(string re)
        {
            Debug.Log("====> AdsManager.ZjzRewardAdsSuccess");
            if (rewardCallback != null)
            {
                rewardCallback(AdsResult.Finished);
            }
        }

        public bool IsRewardReady()
        {
            Debug.Log("====> 这个位置，控制很多视频按钮的显示 该方法引用，在IAdsManager接口中 AdsManager.IsRewardReady=="  );

            return true ;
        }

        /// <summary>
        /// Repeated calls return early, so the IsAdsFree preference is saved only on the first call
        /// since this component started.
        /// </summary>
        public void MakeAdsFree()
        {
            if (isNoAds)
            {
                return;
            }

            isNoAds = true;
            preferenceManager.SaveValue("IsAdsFree", true);
        }

        private string makeIdForAnalytic(string baseId)
        {
            // Keeps the last four characters: an ID of length 10 yields characters 6 to 9, and one
            // of length 3 starts at Max(0, -1) = 0 and is returned whole.
            return baseId.Substring(Mathf.Max(0, (baseId.Length - 4)));
        }

        private Action<AdsResult> MainThreadCallBack(Action<AdsResult> callback, string analyticId = "-1")
        {
            // A null callback becomes a delegate that ignores the result, so callers can invoke
            // the returned action without a null check.
            if (callback == null)
            {
                return delegate (AdsResult result)
                {
                };
            }

            return delegate (AdsResult result)
            {
                mainThreadExecutor.Run(delegate
                {
                }, EventContextType.Scene);
            };
        }

        private bool IsInterstitialTimeOk()
        {
            // The comparison is strictly greater than, so exactly 120 seconds after the last show
            // is still too soon.
            return (Time.time - interstitialLastTime) > InterstitialShowMinTime;
        }

        private bool IsRewardTimeOk()
        {
            return (Time.time - rewardLastTime) > RewardShowMinTime;
        }

        private string GetAddMobAppId()
        {
            return addMobAppIdAndroid;
        }
        private string GetAddMobBannerId()
        {
            return addMobBannerIdAndroid;
        }
        private string GetAddMobInterstitialId()
        {
            return addMobInterstitialIdAndroid;
        }
        private string GetAddMobRewardedId()
        {
            return addMobRewardedIdAndroid;
        }
        private string GetUnityAppId()
        {
            return unityAppIdAndroid;
        }
    }
}
