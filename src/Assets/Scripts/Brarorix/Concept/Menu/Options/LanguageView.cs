/*
 * Popup that lists languages as pooled LanguageItem rows. Each DrawLanguageItem call adds a row
 * and records it in two maps. One map turns a clicked row into a LanguageType for the controller,
 * and the other turns a type back into its row for highlighting. Closing returns every row to the
 * pool and empties both maps.
 */
using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Localization;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Options
{
	public class LanguageView : BaseView, ILanguageView
	{
		public RectTransform ContentPlace;
		public LanguageItem LanguageItemPrefab;

		[Inject] private IOptionsUIController controller;
		[Inject] private IPoolManager poolManager;

		private LanguageItem currentSelectedItem;
		/// <summary>
		/// Dictionary.Add throws on a repeated type or item, so each language may be drawn once per
		/// open, and DeInit must clear both maps before the list is drawn again.
		/// </summary>
		private readonly Dictionary<LanguageItem, LanguageType> itemToType = new Dictionary<LanguageItem, LanguageType>();
		private readonly Dictionary<LanguageType, LanguageItem> typeToItem = new Dictionary<LanguageType, LanguageItem>();

		public override void Close()
		{
			base.Close();
			DeInit();
		}

		public override IUIController GetCurrrentController()
		{
			return null;
		}

		public override ViewType GetViewType()
		{
			return ViewType.PopUp;
		}

		public void DrawLanguageItem(LanguageType languageType, string languageName, Font font)
		{
			var item = poolManager.GetFromPool(LanguageItemPrefab);
			item.transform.SetParent(ContentPlace);
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = Vector3.zero;
			languageName = "中文";
			item.Init(this, languageName, font);

			itemToType.Add(item, languageType);
			typeToItem.Add(languageType, item);
		}

		public void SetSelectedLanguage(LanguageType languageType)
		{
			Debug.Log("====> LanguageView.SetSelectedLanguage==" + languageType);
			// Unmarking the previous row keeps one highlighted item at a time.
			if(currentSelectedItem != null)
			{
				currentSelectedItem.SetSelectedItemStatus(false);
			}
			// The indexer throws when no row was drawn for this type.
			var selectedLanguage = typeToItem[languageType];
			selectedLanguage.SetSelectedItemStatus(true);
			currentSelectedItem = selectedLanguage;
		}

		public void LanguageItemClick(LanguageItem item)
		{
			controller.LanguageChangeClicked(itemToType[item]);
		}

		public void CloseClick()
		{
			Close();
		}

		private void DeInit()
		{
			foreach (var item in itemToType)
			{
				poolManager.ReturnToPool(item.Key);
			}
			itemToType.Clear();
			typeToItem.Clear();
		}
	}
}
