/*
 * Toggles the selected marker on one news pin.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Home
{
    public class NewsPinItem : MonoBehaviour {
        public Image SelectedImage;

        public void SetSelected (bool isSelected) {
            SelectedImage.gameObject.SetActive(isSelected);
        }
    }
}
