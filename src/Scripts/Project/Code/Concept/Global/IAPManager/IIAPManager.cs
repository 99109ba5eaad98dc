/*
 * In-app purchase contract. Buy reports an IAPResultEvent through its callback, and the interface
 * also offers listeners for that event type. It also tracks new rewards and the last ads time.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.IAPManager
{
    public interface IIAPManager: IBean, IEventController<IAPResultEvent>
    {

        void Buy(string id, Action<IAPResultEvent> callback);

        List<IAPInfo> GetInAppsOfType(IAPViewTab vewTab);

        void SetMissionCompliteAction(Action action);

        /// <summary>
        /// Paired with RemoveRewardFromNewList, which takes one of the returned IAPInfo entries.
        /// </summary>
        List<IAPInfo> GetNewAvailableRewards();

        void RemoveRewardFromNewList(IAPInfo rewardInfo);

        DateTime GetLastAdsTime();

        void SetLastAdsTime(DateTime time);
    }
}
