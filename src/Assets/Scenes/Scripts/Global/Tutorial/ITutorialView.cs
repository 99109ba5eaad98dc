/*
 * Tutorial overlay view: a pointer over a RectTransform on a given Canvas, styled by
 * TutorialPointerType, plus a description text and a skip-button toggle; the enum fixes explicit
 * values from 0 to 500 in steps of 100.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Tutorial
{
    public interface ITutorialView : IView, IBean
    {
        void SetPointerArea(Canvas targetCanvas, RectTransform targetTransform, TutorialPointerType pointerType);
        void SetAreaDescription(string description);
        void ToggleSkipTutorialButton(bool status);
    }

    public enum TutorialPointerType
    {
        Default = 000,
        ForShoot = 100,
        ForChangeWeapon = 200,
        ForAim = 300,
        ForMove = 400,
        ForUseAbility = 500
    }
}
