/*
 * One row in the language list: Init sets its font and label and clears the selection mark, clicks
 * go back to the owning ILanguageView, and SetSelectedItemStatus shows or hides the mark.
 */
using Brarorix.Concept.Menu.Options;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Options
{
	public class LanguageItem : MonoBehaviour
	{
		public Text LanguageNameText;
		public Image SelectedLanguageImage;

		private ILanguageView currentView;

		public void Init(ILanguageView view, string languageName, Font font)
		{
			currentView = view;
			LanguageNameText.font = font;
			LanguageNameText.text = languageName;

			SelectedLanguageImage.gameObject.SetActive(false);
		}

		public void ItemClick()
		{
			currentView.LanguageItemClick(this);
		}

		public void SetSelectedItemStatus(bool status)
		{
			SelectedLanguageImage.gameObject.SetActive(status);
		}
	}
}
