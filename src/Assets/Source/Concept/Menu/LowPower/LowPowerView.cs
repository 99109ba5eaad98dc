/*
 * Popup shown when the player lacks power, offering three choices; each click handler closes the
 * popup first. Proceed then starts the current round through the missions controller, and Upgrade
 * opens the upgrade view on equipped slot 0. Open and Close wrap the base behaviour so the ad
 * banner shows only while the popup is open.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.Goods;
using static Brarorix.Concept.Global.KeysContainer;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.Upgrade;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.LowPower
{
    public class LowPowerView : BaseView, ILowPowerView
    {
        [Inject] private IMissionsUIController missionsController;

        [Inject] private IUpgradeView upgradeView;
        
        [Inject] private IAdsManager adsManager;

        public LowPowerView()
        {
        }
        
        public void CancelClick()
        {
            Close();
        }
        
        public void ProceedClick()
        {            
            Close();
            missionsController.StartCurrentRound();
        }
        
        public void UpgradeClick()
        {
            Close();
            upgradeView.OpenOnEquipedSlot(0);
        }

        public override IUIController GetCurrrentController()
        {
            // The popup has no controller of its own, so callers get null.
            return null;
        }

        public override ViewType GetViewType()
        {
            return ViewType.PopUp;
        }

        public override void Open()
        {
            base.Open();
            adsManager.ToggleBanner(true);
        }

        public override void Close()
        {
            // The banner is hidden before the base close runs, the reverse order of Open.
            adsManager.ToggleBanner(false);
            base.Close();
        }
    }
}
