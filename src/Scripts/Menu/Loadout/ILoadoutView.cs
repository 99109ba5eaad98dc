/*
 * Loadout view: repaints a slot with icon, name and count or as empty, previews a model with name
 * and power, stops the preview, and sets the new markers for items, arsenal, upgrades and
 * missions.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Loadout
{
    public interface ILoadoutView : IView, IBean
    {
        void RepaintLoadoutItem(
            int slotIndex,
            bool isEmpty,
            Sprite icon,
            string itemName,
            int count);

        void RepaintLoadoutItemPreview(
            GameObject modelPreview,
            string itemName,
            int power);

        void SetItemsNew();
        void SetArsenalNew();
        void SetUpgradesNew();
        void SetMissionsNew();

        void StopShowModelPreview();
    }
}
