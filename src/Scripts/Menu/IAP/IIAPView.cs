/*
 * Purchase view: opens on an IAPViewTab, lists IAPInfo items, shows a TimeSpan timer per item id,
 * and per tab sets ads readiness, an ads timer and the click callback.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Injectro.Core;
using System;
using System.Collections.Generic;

namespace Brarorix.Concept.Menu.IAP
{
    public interface IIAPView : IView, IBean
    {
        void Open(IAPViewTab tab);

        void SetIAPs(IList<IAPInfo> inappList);

        void SetTimer(string id, TimeSpan time);

        void SetSelectedTab(IAPViewTab vewTab);

        void SetAdsReady(IAPViewTab vewTab, bool isReady);

        /// <summary>
        /// The callback's signature matches AdsClicked on IIAPUIController.
        /// </summary>
        void SetAdsItem(IAPViewTab vewTab, Action<IAPViewTab, List<IAPReward>> onClick);


        void SetAdsTimer(IAPViewTab vewTab, TimeSpan time);
    }
}
