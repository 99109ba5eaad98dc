/*
 * Manages in-app purchase offers. After injection, PostResolved builds per-tab groups, loads the
 * catalogue from the IAPDatabase asset and restores purchased ids and level-reward expiry times
 * from preferences. GetInAppsOfType lazily wraps catalogue entries in IAPInfo objects, reruns the
 * availability rules for every offer and returns the available ones for a tab. Buy registers a
 * one-shot listener for the next IAPResultEvent that reports analytics on success and hands the
 * event to the caller. A scene load that passes OnSceneLoad's check calls MissionCompleted, which
 * opens a timed level-reward offer and notifies a waiting callback.
 */
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Preference;
using UnityEngine;
using Brarorix.Injectro.Core;
using System;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.MainThread;

namespace Brarorix.Concept.Global.IAPManager
{
	[Singleton]
	[PostResolveDependency(typeof(IPreferenceManager))]
	public class IAPManager : MonoBehaviour, IIAPManager, IPostResolved
	{
		[SerializeField] [SelectiveString("SceneNames")] private string menuSceneName;
		[SerializeField] private IAPDatabase iapDatabase;
		[Inject] private InjectroContext  context;
		[Inject] private IGoodsManager     goodsManager;
		[Inject] private IPreferenceManager   preferenceManager;
		[Inject] private ITimeManager timeManager;
		[Inject] private ILoadSceneManager    loadSceneManager;
		[Inject] private IInfoStashManager    infoStashManager;
		[Inject] private IMainThreadExecutor  mainThreadExecutor;
		[Inject] private IAdsManager    adsManager;
		[Inject] private IAnalyticsManager analyticsManager;

		private IList<SingleIAP>    database;
		private IDictionary<IAPViewTab, List<IAPInfo>>  iapGroups;
		private IList<IAPInfo> allIAPs;
		/// <summary>
		/// Offers opened by MissionCompleted that callers have not yet cleared through
		/// RemoveRewardFromNewList.
		/// </summary>
		private List<IAPInfo> newAvailableRewards = new List<IAPInfo>();
		private List<string>    purchasedInApps;
		/// <summary>
		/// Maps a level-reward id to the moment it stops being available; saved to preferences on
		/// each addition and read by LevelRewardCheck.
		/// </summary>
		private IDictionary<string, DateTime>   timedIAPsExpireTime;
		private EventController<IAPResultEvent> eventController;
		private Action onMissionCompliteAction;
		/// <summary>
		/// Set at the end of each MissionCompleted that gets past its early return, even when a
		/// callback already ran there; the next SetMissionCompliteAction then runs its action at
		/// once and clears the flag.
		/// </summary>
		private bool newRewardsAlreadyUpdated;
		private DateTime lastAdsTime;

	    #region API

		public void PostResolved() {
			// Only these three tabs get a list, and LoadDefaultIAPs indexes this dictionary by
			// each entry's VewTab, so an entry on any other tab value throws KeyNotFoundException.
			iapGroups = new Dictionary<IAPViewTab, List<IAPInfo>>() {
				                { IAPViewTab.Credits, new List<IAPInfo>() },
				                { IAPViewTab.Gems, new List<IAPInfo>() },
				                { IAPViewTab.Packages, new List<IAPInfo>() }
			                };
			eventController = new EventController<IAPResultEvent>(loadSceneManager, true);
			database = iapDatabase.GetInAppDatabase();

			purchasedInApps = preferenceManager.LoadValue(KeysContainer.InAppKeys.PurchasedIAPs, new List<string>());
			timedIAPsExpireTime = preferenceManager.LoadValue(KeysContainer.InAppKeys.TimedIAPsExpireTime,
				new Dictionary<string, DateTime>());
			InitUnityIAP();
			// Registered with EventContextType.Global, unlike the Scene default used by this
			// class's own listeners.
			loadSceneManager.AddListener(new LoadSceneEvent(), OnSceneLoad, EventContextType.Global);
			// GetLastAdsTime and SetLastAdsTime only store and return this value, which starts at
			// resolution time.
			SetLastAdsTime(timeManager.GetCurrentDateTime());
		}
		public DateTime GetLastAdsTime() {
			return lastAdsTime;
		}
		public void SetLastAdsTime(DateTime time) {
			lastAdsTime = time;
		}

		public void Buy(string id, Action<IAPResultEvent> callback)
		{
            if (!IsInitialized()){
				callback(new IAPResultEvent());
				return;
			}

			// Already-purchased ids get an immediate event whose Success is left at false, and no
			// listener is added.
			if (purchasedInApps.Contains(id)) {
				callback(new IAPResultEvent());
				return;
			}
			// Declared as null first so the lambda can refer to itself and unsubscribe on the
			// first event it receives; later result events never reach this callback.
			Action<IAPResultEvent> action = null;
			action = (IAPResultEvent iapEvent) => {
				RemoveListener(iapEvent, action);
				// Analytics go out only on success and only for ids found in the catalogue, using
				// that entry's AnalyticId.
				if (iapEvent.Success) {
					var iap = iapDatabase.GetIAPById(id);
					if (iap != null) {
						analyticsManager.SendEvent(AnalyticsEventType.InAppBuy, iap.AnalyticId);
					}
				}
				callback(iapEvent);
			};
			AddListener(new IAPResultEvent(), action);
		}

		public List<IAPInfo>  GetInAppsOfType(IAPViewTab vewTab)
		{
			if (!IsInitialized())
			{
				// Wrapping happens once; later calls reuse the same IAPInfo objects, so Avaliable
				// and ExpireTime set on them persist between calls.
				if (iapGroups == null || allIAPs == null)
					LoadDefaultIAPs();
			}

			UpdateInApps();

			// Returns a new list on each call; a tab other than Credits, Gems or Packages throws
			// KeyNotFoundException.
			return iapGroups[vewTab].Where(i => i.Avaliable).ToList();
		}
		/// <summary>
		/// Holds a single pending action: a second call before MissionCompleted replaces the first.
		/// </summary>
		public void SetMissionCompliteAction(Action action)
		{
			if (newRewardsAlreadyUpdated) {
				action();
				newRewardsAlreadyUpdated = false;
				return;
			}
			onMissionCompliteAction = action;
		}

		public List<IAPInfo>  GetNewAvailableRewards()
		{
			return newAvailableRewards;
		}

		public void RemoveRewardFromNewList(IAPInfo rewardInfo)
		{
			newAvailableRewards.Remove(rewardInfo);
		}
		#endregion

		#region Listener
		public void    AddListener(IAPResultEvent baseEvent, Action<IAPResultEvent> action, EventContextType eventContextType = EventContextType.Scene)
		{
			eventController.AddListener(baseEvent, action, eventContextType);
		}

		public void    RemoveListener(IAPResultEvent baseEvent, Action<IAPResultEvent> action, EventContextType eventContextType = EventContextType.Scene)
		{
			eventController.RemoveListener(baseEvent, action, eventContextType);
		}
		#endregion

		#region Helpers

		bool    IsInitialized()
		{
            Debug.Log("====> IAPManager.IsInitialized");
			return true;
		}

		void OnSceneLoad(SceneEvent se)
		{
			if(se.Scene.name == menuSceneName && (infoStashManager.GetRoundStatus() == RoundStatus.Win) || (context.IsTest() && se.Scene.name == null)) {
				MissionCompleted(infoStashManager.GetRoundID());
			}
		}

		void MissionCompleted(int round)
		{
            Debug.Log("====> IAPManager.MissionCompleted==" + round);

			new AndroidJavaClass("com.kdivs.KdTool").CallStatic("showKds", "native", 2);

          
			if (allIAPs == null)
				LoadDefaultIAPs();
			// Only the first offer whose RequiredRoundId equals the finished round is considered;
			// e.g. round 1 picks an entry with RequiredRoundId 1.
			var curIap = allIAPs.FirstOrDefault(i => i.RequiredRoundId == round);
			// An id already in timedIAPsExpireTime is not reopened, so replaying the round does
			// not restart its timer.
			if (curIap == null || timedIAPsExpireTime.ContainsKey(curIap.Id)) return;
			// Example: AvailableTime 3600 keeps the offer open for one hour from the time reported
			// by timeManager.
			curIap.ExpireTime = timeManager.GetCurrentDateTime().AddSeconds(curIap.AvailableTime);
			timedIAPsExpireTime.Add(curIap.Id, curIap.ExpireTime);
			// Saved at once under the same key PostResolved loads from.
			preferenceManager.SaveValue(KeysContainer.InAppKeys.TimedIAPsExpireTime, timedIAPsExpireTime);
			newAvailableRewards.Add(curIap);
			if (onMissionCompliteAction != null) {
				onMissionCompliteAction();
				onMissionCompliteAction = null;
			}
	
			// Recomputes Avaliable for all offers so the new level reward shows in
			// GetInAppsOfType.
			UpdateInApps();
			newRewardsAlreadyUpdated = true;
		}

		/// <summary>
		/// Wraps each catalogue entry as available and appends it to both allIAPs and its tab
		/// group; callers invoke it only while allIAPs is null, so no entry is added to a group
		/// twice.
		/// </summary>
		void    LoadDefaultIAPs()
		{
			allIAPs = new List<IAPInfo>();
			for (int i = 0; i < database.Count; i++)
			{
				var info = new IAPInfo(database[i]) {Avaliable = true};
				allIAPs.Add(info);
				iapGroups[database[i].VewTab].Add(info);
			}
		}

		void    InitUnityIAP()
		{

		}

		void    Init()
		{
			iapGroups = new Dictionary<IAPViewTab, List<IAPInfo>>();
			allIAPs = new List<IAPInfo>();
			foreach (IAPViewTab tab in Enum.GetValues(typeof(IAPViewTab))) {
				var inApps = new List<IAPInfo>();
				var count = database.Count;
				for (int i = 0; i < count; i++)
				{
					if (database[i].VewTab != tab)
						continue;
				}
				iapGroups.Add(tab, inApps);
			}
			UpdateInApps();
		}

		/// <summary>
		/// Each offer's GroupType picks the rule that sets Avaliable; None means always listed.
		/// </summary>
		void    UpdateInApps()
		{
			if (allIAPs == null)
				LoadDefaultIAPs();

			for (int i = 0; i < allIAPs.Count; i++)
			{
				var cur = allIAPs[i];

				switch (cur.GroupType) {
                    case IAPGroupType.LevelReward:
                        cur.Avaliable = LevelRewardCheck(cur);
                        break;
                    case IAPGroupType.FirstTimePurchase:
                        cur.Avaliable = FirstTimePurchaseCheck(cur);
                        break;
                    case IAPGroupType.OneTimeOffer:
                        cur.Avaliable = OneTimeOfferCheck(cur);
                        break;
                    case IAPGroupType.None:
                        cur.Avaliable = true;
                        break;
					// A GroupType without a case here throws ArgumentOutOfRangeException and stops
					// the update for the remaining offers.
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		/// <summary>
		/// Passes when the offer has no prerequisite id or that id has been purchased.
		/// </summary>
		bool    RequiredInAppCheck(IAPInfo cur)
		{
			return string.IsNullOrEmpty(cur.RequiredIap) || purchasedInApps.Contains(cur.RequiredIap);
		}

		/// <summary>
		/// Available only while unpurchased and while a recorded expiry lies after the current
		/// time; offers never opened by MissionCompleted stay hidden.
		/// </summary>
		bool    LevelRewardCheck(IAPInfo cur)
		{
			var currentTime = timeManager.GetCurrentDateTime();
			if (purchasedInApps.Contains(cur.Id))
				return false;

			DateTime  expireTime;

			return timedIAPsExpireTime.TryGetValue(cur.Id, out expireTime) && expireTime > currentTime;
		}

		bool    FirstTimePurchaseCheck(IAPInfo cur)
		{
			return !purchasedInApps.Contains(cur.Id);
        }

		bool    OneTimeOfferCheck(IAPInfo cur)
		{
			// One-time offers also need their prerequisite purchase, unlike first-time purchases.
			return !purchasedInApps.Contains(cur.Id) && RequiredInAppCheck(cur);
		}

		#endregion
	}
}
