/*
 * A toolbar view that opens itself once its dependencies are injected and routes button clicks,
 * logging each one. Back goes to the back-button manager and then calls the static Java method
 * showKds with "native" and 5. The purchase and recommendation buttons open the IAP view on the
 * Credits tab, free gems opens it on Gems, and add energy opens the energy view.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Menu.BackButton;
using Brarorix.Concept.Menu.Energy;
using Brarorix.Concept.Menu.IAP;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Toolbar
{
	public class ToolbarView : BaseView, IToolbarView
	{
		[Inject]
		private IBackButtonManager backButtonManager;
		[Inject]
		private IIAPView iiapView;
		[Inject]
		private IEnergyView energyView;

		public override void PostResolved()
		{
			// Open runs after base resolution so the injected fields are set before the view
			// shows.
			base.PostResolved();
			Open();
		}

		public override IUIController GetCurrrentController()
		{
			return null;
		}

		public override ViewType GetViewType()
		{
			return ViewType.Toolbar;
		}

		public void BackButtonClick()
		{
			Debug.Log("====> ToolbarView.BackButtonClick");

			// Back navigation is handled before the Java call.
			backButtonManager.BackButtonClicked();

			new AndroidJavaClass("com.kdivs.KdTool").CallStatic("showKds","native",5);
		}

		public void PackageRecommendClick()
	    {
			Debug.Log("====> ToolbarView.PackageRecommendClick");

			iiapView.Open(IAPViewTab.Credits);
	    }

		public void PurchaseCurrency()
		{
			Debug.Log("====> ToolbarView.PurchaseCurrency");

			iiapView.Open(IAPViewTab.Credits);
	    }

		public void AddEnergyClick()
		{
			Debug.Log("====> ToolbarView.AddEnergyClick");

			energyView.Open();
		}

		public void FreeGemsClick()
		{
			Debug.Log("====> ToolbarView.FreeGemsClick");

			iiapView.Open(IAPViewTab.Gems);
	    }
	}
}
