/*
 * Draws one slot of the weapon list: its icon, equipped marker, selection frame and "plus" badge
 * for an add slot. InitItem stores the owning view and slot index and then draws the slot;
 * UpdateItem can redraw it later. Select reports the stored index back to the view.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Upgrade
{
	public class WeaponUIItem : MonoBehaviour
	{
		public Text Plus;
		public Image SelectionImage;
		public Image EquipedIcon;
		public Image IconImage;
		/// <summary>
		/// These four colours tint the equipped marker and the weapon icon depending on the
		/// equipped and selected flags.
		/// </summary>
		public Color EquipedIconColor = Color.white;
		public Color UnequipedIconColor = new Color(0.16f, 0.06f, 0.06f);
		public Color SelectedWeaponIconColor = Color.white;
		public Color UnselectedWeaponIconColor = new Color(0.65f, 0.65f, 0.65f);

		private IUpgradeView view;

		private int index;

		public void InitItem(IUpgradeView view, int index, Sprite icon, bool equioed, bool selected, bool addItem)
		{
			this.view = view;
			this.index = index;
			UpdateItem(icon, equioed, selected, addItem);
		}

		public void UpdateItem(Sprite icon, bool equioed, bool selected, bool addItem)
		{
			// An add slot shows only the plus badge. The equipped marker and selection frame are
			// hidden even when selected is true.
			Plus.gameObject.SetActive(addItem);
			// A null icon hides the icon image instead of showing an empty sprite.
			IconImage.gameObject.SetActive(icon != null);
			IconImage.sprite = icon;
			IconImage.color = !selected ? UnselectedWeaponIconColor : SelectedWeaponIconColor;
			EquipedIcon.gameObject.SetActive(!addItem);
			EquipedIcon.color = !equioed ? UnequipedIconColor : EquipedIconColor;
			SelectionImage.gameObject.SetActive((!addItem) && selected);
		}

		public void Select()
		{
			view.SelectWeapon(index);
		}
	}
}
