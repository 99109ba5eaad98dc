/*
 * Tutorial overlay that highlights a target UI element and places a description panel with an
 * arrow beside it. SetPointerArea switches to the pointer panel for the requested type and, if
 * that panel has an image, schedules UpdatePointerPosition 0.1 seconds later to size and place the
 * image over the stored target. SetAreaDescription sets the text, forces layout and schedules
 * UpdateDescriptionPanelPosition. That method reads currentPointer, so SetPointerArea has to be
 * called first. Open and Close toggle the whole object, and the skip button forwards to the
 * manager.
 */
using System;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Global.Tutorial
{
    public class TutorialView : MonoBehaviour, ITutorialView
    {
        /// <summary>
        /// Reference resolution used to scale offsets to the current screen size.
        /// </summary>
        private static readonly Vector2 standartResolution = new Vector2(1920, 1080);

        [Serializable]
        private class Pointer
        {
            public TutorialPointerType PointerType;
            public RectTransform PointerPanel;
            public Image PointerImage;
            public RectTransform PlaceForDescription;
        }

        [SerializeField] private Pointer[] pointers;
        [SerializeField] private RectTransform descriptionPanel;
        [SerializeField] private Text descriptionText;
        [SerializeField] private ContentSizeFitter descriptionSizeFitter;
        [SerializeField] private Button skipTutorialButton;
        [SerializeField] private RectTransform descriptionArrow;

        [Inject] private ITutorialManager tutorialManager;
        private Pointer currentPointer;
        private RectTransform lastTargetTransform;
        private Canvas lastTargetCanvas;

        public void SetPointerArea(Canvas targetCanvas, RectTransform targetTransform,
            TutorialPointerType pointerType)
        {
            // Hides the previous pointer panel so only one is visible at a time.
            if (currentPointer != null) currentPointer.PointerPanel.gameObject.SetActive(false);
            currentPointer = GetPointerByType(pointerType);
            currentPointer.PointerPanel.gameObject.SetActive(true);
            if (currentPointer.PointerImage != null)
            {
                // The target is kept in fields because Invoke cannot pass arguments to the delayed
                // method.
                lastTargetTransform = targetTransform;
                lastTargetCanvas = targetCanvas;
                Invoke("UpdatePointerPosition", 0.1f);
            }
        }

        public void SetAreaDescription(string description)
        {
            descriptionText.text = description;
            // Forces the size fitter to recompute right away, so the panel's rect reflects the new
            // text when it is positioned.
            descriptionSizeFitter.SetLayoutHorizontal();
            descriptionSizeFitter.SetLayoutVertical();

            Invoke("UpdateDescriptionPanelPosition", 0.1f);
        }

        public void ToggleSkipTutorialButton(bool status)
        {
            skipTutorialButton.gameObject.SetActive(status);
        }

        private void UpdateDescriptionPanelPosition()
        {
            descriptionPanel.position = currentPointer.PlaceForDescription.transform.position;
            // The panel is pushed toward the screen centre: a placeholder in the upper half moves
            // it down, and one in the right half moves it left. For example, on a 3840x2160 screen
            // the scale is 2, so a 200-high panel beside a 100-high placeholder moves (100 + 50) *
            // 2 = 300 pixels vertically.
            var verticalDirection = descriptionPanel.position.y > Screen.height / 2f ? Vector3.down : Vector3.up;
            var horizontalDirection = descriptionPanel.position.x > Screen.width / 2f ? Vector3.left : Vector3.right;
            var xScreenScale = Screen.width / standartResolution.x;
            var yScreenScale = Screen.height / standartResolution.y;

            descriptionPanel.position +=
                verticalDirection * (descriptionPanel.rect.height / 2 +
                                     currentPointer.PlaceForDescription.rect.height / 2) * yScreenScale;
            descriptionPanel.position +=
                horizontalDirection * (descriptionPanel.rect.width / 2 +
                                       currentPointer.PlaceForDescription.rect.width / 2) * xScreenScale;
            // Puts the arrow on the panel edge that faces back toward the placeholder, then turns
            // its up vector to point at the placeholder.
            descriptionArrow.position = descriptionPanel.position;
            descriptionArrow.position -=
                verticalDirection * (descriptionPanel.rect.height / 2 + descriptionArrow.rect.height / 2) *
                yScreenScale;
            descriptionArrow.position -=
                horizontalDirection * (descriptionPanel.rect.width / 2 + descriptionArrow.rect.width / 2) *
                xScreenScale;
            descriptionArrow.up = (currentPointer.PlaceForDescription.position - descriptionArrow.position)
                .normalized;
        }

        private void UpdatePointerPosition()
        {
            // Matches the pointer image to the target's rect size and moves it to the target's
            // position expressed in the target canvas's local space.
            currentPointer.PointerImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
                lastTargetTransform.rect.width);
            currentPointer.PointerImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                lastTargetTransform.rect.height);
            var localPosition = lastTargetCanvas.transform.InverseTransformPoint(lastTargetTransform.position);
            currentPointer.PointerImage.transform.localPosition = localPosition;
        }

        public void SkipTutorialClick()
        {
            tutorialManager.SkipTutorial();
        }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }


        /// <summary>
        /// The focus callbacks do nothing, and no controller is returned.
        /// </summary>
        public void OnFocus()
        {
        }

        public void OnFocusLost()
        {
        }

        public IUIController GetCurrrentController()
        {
            return null;
        }

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        public ViewType GetViewType()
        {
            return ViewType.PopUp;
        }

        public bool IsOverlapFocus()
        {
            return true;
        }

        /// <summary>
        /// Returns the first pointer with a matching type, and throws if none is configured.
        /// </summary>
        private Pointer GetPointerByType(TutorialPointerType pointerType)
        {
            for (var i = 0; i < pointers.Length; i++)
            {
                var pointer = pointers[i];
                if (pointer.PointerType == pointerType)
                {
                    return pointer;
                }
            }

            throw new Exception($"Not found tutorial pointer for type '{pointerType}'.");
        }
    }
}
