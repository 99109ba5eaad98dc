/*
 * Reports a press on a gun slot by passing CurrentGunID to OnClick, which must be assigned before
 * any pointer-down event reaches it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.GunShop
{
    public class ViewGunContainer : MonoBehaviour, IPointerDownHandler
    {
        public int CurrentGunID;
        public Image GunImage;
        public Image SelectedImage;
        public Image EquppedImage;
        public Action<int> OnClick;

        public void OnPointerDown(PointerEventData eventData)
        {
            OnClick(CurrentGunID);
        }
    }
}
