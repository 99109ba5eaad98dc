/*
 * Shop controller bean: handles a purchase click by string id, an ads click carrying its tab and
 * rewards, and clicks on the credits, gems and packages tabs.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Injectro.Core;
using System.Collections.Generic;

namespace Brarorix.Concept.Menu.IAP
{
    public interface IIAPUIController : IUIController, IBean
    {
        void IAPWithIdClicked(string id);

        void AdsClicked(IAPViewTab tab, List<IAPReward> rewards);

        void CreditsButtonClicked();

        void GemsButtonClicked();

        void PackagesButtonClicked();
    }
}
