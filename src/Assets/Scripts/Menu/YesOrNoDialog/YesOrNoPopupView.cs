/*
 * Shows a two-button popup with a header, body text and button captions. It stores one callback
 * per button. OpenWithMessage opens the popup, fills the texts and keeps the callbacks. A button
 * click runs its callback and then Close, which clears both callbacks and hides the ad banner that
 * Open showed. OpenNotEnoghCurrencyPopup builds a gold or gems message whose first button opens
 * the purchase view on the matching tab.
 */
using System;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Menu.IAP;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.YesOrNoDialog
{
	public class YesOrNoPopupView : BaseView, IYesOrNoPopupView
	{
		[SerializeField] private Text headerText;
		[SerializeField] private Text mainText;
		[SerializeField] private Text firstButtonText;
		[SerializeField] private Text secondButtonText;

		[Inject] private ILocalizationManager localizationManager;
		[Inject] private IIAPView iiapView;
		[Inject] private IAdsManager adsManager;

		/// <summary>
		/// These hold the actions the two buttons run; Close resets both to null.
		/// </summary>
		private Action storedOnYesAction;
		private Action storedOnNoAction;

		public override IUIController GetCurrrentController()
		{
			return null;
		}

		public override ViewType GetViewType()
		{
			return ViewType.PopUp;
		}

		public override void Open()
		{
			// Plain Open defaults both buttons to closing the popup until OpenWithMessage replaces
			// the actions.
			storedOnYesAction = new Action(this.Close);
			storedOnNoAction = new Action(this.Close);
			adsManager.ToggleBanner(true);
			base.Open();
		}

		public override void Close()
		{
			// Clearing here keeps a later click from rerunning the previous dialog's callbacks.
			storedOnYesAction = null;
			storedOnNoAction = null;
			adsManager.ToggleBanner(false);
			base.Close();
		}

		public void OpenWithMessage(string headerText, string mainText, Action firstAction, Action secondAction)
		{
			// The short overload uses the translated "YES" and "NO" as button captions.
			string firstTitle = localizationManager.Translate("YES");
			string secondTitle = localizationManager.Translate("NO");
			OpenWithMessage(headerText, mainText, firstAction, secondAction, firstTitle, secondTitle);
		}

		public void OpenWithMessage(string headerText, string mainText, Action firstAction, Action secondAction,
			string firstTitle, string secondTitle)
		{
			// Open runs first because it resets both stored actions to Close. Assigning the
			// caller's actions afterwards keeps them from being overwritten.
			this.Open();
			this.headerText.text = headerText;
			this.mainText.text = mainText;
			this.storedOnYesAction = firstAction;
			this.storedOnNoAction = secondAction;
			this.firstButtonText.text = firstTitle;
			this.secondButtonText.text = secondTitle;
		}

		public void OpenNotEnoghCurrencyPopup(bool gems = false)
		{
			string headerText = !gems ?
				this.localizationManager.Translate("NOT ENOUGH GOLD") : this.localizationManager.Translate("NOT ENOUGH GEMS");
			string mainText = localizationManager.Translate("DO YOU WANT TO BUY MORE?");
			// The No action is null, so that button only closes the popup.
			OpenWithMessage(headerText, mainText, () => this.OpenDonationPopup(gems), null);
		}

		private void OpenDonationPopup(bool onGems)
		{
			// Gold maps to the Credits tab and gems to the Gems tab.
			var tab = !onGems ? IAPViewTab.Credits : IAPViewTab.Gems;

			this.iiapView.Open(tab);
		}

		public void FirstButtonClicked()
		{
			// Close runs after the callback whether or not one was stored.
			if (this.storedOnYesAction != null)
			{
				this.storedOnYesAction();
			}

			Close();
		}

		public void SecondButtonClicked()
		{
			if (this.storedOnNoAction != null)
			{
				this.storedOnNoAction();
			}

			Close();
		}
	}
}
