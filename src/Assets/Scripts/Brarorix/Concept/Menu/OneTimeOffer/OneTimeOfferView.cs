/*
 * Popup that sells one weapon for crystals at a random discount. OpenForWeapon opens the view,
 * which turns the ad banner on, and then InitOneTimeOffer loads two configs, rolls the discount,
 * computes both prices and fills the texts and model preview. The preview stops on focus loss and
 * restarts on focus from currentConfig, which stays null until the first offer. Accepting checks
 * the crystal balance against newPrice before buying through the gun shop controller.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.ModelPreview;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Concept.Menu.YesOrNoDialog;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.OneTimeOffer
{
	public class OneTimeOfferView : BaseView, IOneTimeOfferView
	{
		[Inject] private IWeaponManager weaponManager = default;
		[Inject] private IGoodsManager goodsManager = default;
		[Inject] private IGunShopUIController gunShopUIController = default;
		[Inject] private IModelPreviewManager modelPreviewManager = default;
		[Inject] private IYesOrNoPopupView yesNoPopup = default;
		[Inject] private ILocalizationManager localizationManager = default;
		[Inject] private IAdsManager adsManager = default;

		[SerializeField] private RectTransform gunPreviewRect = default;
		[SerializeField] private Text oldPriceText = default;
		[SerializeField] private Text newPriceText = default;
		[SerializeField] private Text discountText = default;
		[SerializeField] private Text powerText = default;

		private WeaponConfig currentConfig;
		private WeaponConfig fullUpgradedConfig;
		private int oldPrice;
		private int newPrice;
		private int discount;
		/// <summary>
		/// Discount percentages drawn by GetSale, where duplicates weight the roll: 10 comes up 3
		/// times in 6, 20 twice and 30 once. Because the field is serialized, an inspector value
		/// replaces this default.
		/// </summary>
		[SerializeField] private int[] possibleSales = new int[6]{10, 10, 10, 20, 20, 30};

		public override void Open()
		{
			base.Open();
			adsManager.ToggleBanner(true);
		}

		public override void Close()
		{
			adsManager.ToggleBanner(false);
			base.Close();
		}

		public override void OnFocus()
		{
			base.OnFocus();
			// Before the first OpenForWeapon there is no config to preview.
			if(currentConfig == null)
			{
				return;
			}
			modelPreviewManager.StartShow(currentConfig.PreviewModel, gunPreviewRect);
		}

		public override void OnFocusLost()
		{
			base.OnFocusLost();
			modelPreviewManager.StopShow();
		}

		public override IUIController GetCurrrentController()
		{
			return null;
		}

		public override ViewType GetViewType()
		{
			return ViewType.PopUp;
		}

		public void OpenForWeapon(int weaponID)
		{
			Open();
			InitOneTimeOffer(weaponID);
		}

		public void DeclineButtonClick()
		{
			var title = localizationManager.Translate("ARE YOU SURE?");
			var text = localizationManager.Translate("One_Time_Offer_Description");
			var yes = localizationManager.Translate("NO");
			var no = localizationManager.Translate("YES");
			yesNoPopup.OpenWithMessage(title, text, null, () => Close(), yes, no);
		}

		public void AcceptButtonClick()
		{
			// An equal balance is enough; only a balance below the discounted price blocks the
			// purchase.
			var notEnoughCurrency = goodsManager.GetGoodsValue<int>(GoodsType.Crystalls) < newPrice;
			if(notEnoughCurrency)
			{
				yesNoPopup.OpenNotEnoghCurrencyPopup(true);
				return;
			}
			gunShopUIController.BuyGun(GoodsType.Crystalls, newPrice, currentConfig.ID);
			
			
			Close();
		}

		private void InitOneTimeOffer(int weaponID)
		{
			// The zero upgrade array here and the max-upgrade config below give the two ends of
			// the power text in UpdateView.
			currentConfig = weaponManager.GetWeapon(weaponID, new int[] { 0, 0, 0, 0, 0, 0 });
			fullUpgradedConfig = weaponManager.GetWeaponWithMaxUpgrades(weaponID);
			discount = GetSale();
			oldPrice = (int)currentConfig.GemPrice;
			// Multiplying before dividing keeps integer precision, and the cut truncates: 99 gems
			// at 10% gives 990/100 = 9 off, so the new price is 90.
			newPrice = oldPrice - oldPrice*discount/100;
			UpdateView();
		}

		private void UpdateView()
		{
			modelPreviewManager.StartShow(currentConfig.PreviewModel, gunPreviewRect);
			powerText.text = ((int)currentConfig.Stats[0].Value).ToString() + "/" + ((int)fullUpgradedConfig.Stats[0].Value).ToString();
			oldPriceText.text = oldPrice.ToString();
			newPriceText.text = newPrice.ToString();
			discountText.text = "-" + discount.ToString();
		}

		private int GetSale()
		{
			// The integer Random.Range excludes its upper bound, so the index stays inside the
			// array; an empty array makes the access throw.
			var rnd = Random.Range(0, possibleSales.Length);
			return possibleSales[rnd];
		}

	}
}
