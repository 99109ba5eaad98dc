/*
 * Draws one upgrade row, showing its level text and, when selected, its name and highlight. Init
 * stores the view and row index, and Select reports that index back to the view.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Upgrade
{
	public class WeaponUpgradeUIHelper : MonoBehaviour
	{
		public Text UpgradeName;
		public Text UpgradeValue;
		public Image SelectionImage;

		private IUpgradeView view;

		private int index;

		public void Init(IUpgradeView view, int index)
		{
			this.view = view;
			this.index = index;
		}

		public void UpdateInfo(int value, bool isMaxValue, bool selected)
		{
			// A level of 3 shows "Lv. 3"; once isMaxValue is set, "MAX!" replaces the number.
			UpgradeValue.text = !isMaxValue
				? string.Format("Lv. {0}", value.ToString())
				: "MAX!";

			// The name and selection highlight are visible only on the selected row.
			UpgradeName.gameObject.SetActive(selected);
			SelectionImage.gameObject.SetActive(selected);
		}

		public void Select()
		{
			view.SelectUpgrade(index);
		}
	}
}
