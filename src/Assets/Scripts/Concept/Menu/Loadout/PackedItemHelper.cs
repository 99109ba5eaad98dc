/*
 * Fills one packed-item entry by assigning the given sprite to its icon and the text to its
 * caption.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackedItemHelper : MonoBehaviour
{
    [SerializeField] private Image itemIcon;
    [SerializeField] private Text itemText;

    public void InitItem(Sprite icon, string text)
    {
        itemIcon.sprite = icon;
        itemText.text = text;
    }
}
