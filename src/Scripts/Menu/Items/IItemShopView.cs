/*
 * Item shop view: opens on an item or equipped slot, draws ItemConfig entries, shows the selected
 * item's config and count, highlights an item, sets the interaction button through three flags and
 * starts, stops and triggers a model preview built from a prefab.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Items
{
    public interface IItemShopView : IView, IBean
    {
        void OpenOnItem(GoodsType itemType);

        void OpenOnEquipedSlot(int slot);

        void DrawItems(System.Collections.Generic.List<ItemConfig> configs);

        void SelectItem(GoodsType goodType);

        void SetInformationAboutSelectedItem(ItemConfig config, int itemsCount);

        void SetHighlighterToItem(GoodsType goodType);

        void ChangeInteractionButton(bool isButtonActive, bool isEquippedTextActive, bool isUseInMenu);

        void StartShowModelPreview(GameObject modelPrefab);

        void StopShowModelPreview();

        void TriggerModelAction();
    }
}
