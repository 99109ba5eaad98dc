/*
 * Shows one equipped consumable slot: its icon, its remaining count and, in a round, a slider for
 * its remaining cooldown. After injection it reads the slot, subscribes to changes of the equipped
 * list and to count changes of the current item type, and adds a count subscription for the new
 * type when the slot's item type changes. The cooldown is polled through a SlowUpdateProc that
 * Update drives each frame. The round copy hides itself on challenge mission lines.
 */
using System;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Round.Inventory;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Menu.Missions;

namespace Brarorix.Concept.Round.GameUI.Displays
{
    public class EquippedConsumableDisplay : MonoBehaviour, IPostResolved
    {
        private const float SlowUpdateDeltaTime = 0.1f;

        public int SlotIndex;
        public Image IconImage;
        public Text CountText;
        public bool IsRoundDisplay;
        public Slider CooldownSlider;
        
        [Inject] private IGoodsManager goodsManager;
        [Inject] private IInfoStashManager infoStashManager;
        private IInventoryManager inventoryManager;
        
        private SlowUpdateProc slowUpdate;
        private GoodsType currentType;
        private long currentCooldown;
        /// <summary>
        /// -1 makes the first count refresh write the text for any non-negative count.
        /// </summary>
        private int currentValue = -1;
        
        public void PostResolved()
        {
            // In a round on a challenge line the slot is hidden and nothing is subscribed or
            // created.
            if (IsRoundDisplay && infoStashManager.GetLineType()==MissionsLineType.Challenge)
            {
                gameObject.SetActive(false);
                return;
            }
            
            OnItemChange();
            goodsManager.AddListener<GoodsType[]>(GoodsType.EquipedConsumables, eventBase => OnItemChange(), EventContextType.Scene);
            slowUpdate = new SlowUpdateProc(UpdateCooldown, SlowUpdateDeltaTime);
            
            if (IsRoundDisplay)
            {
                // Only the round copy needs the inventory, which supplies cooldown end times; the
                // other copy leaves it null and UpdateCooldown returns early.
                inventoryManager = SceneContext.Instance.GetBean<IInventoryManager>();
            }
        }

        private void OnItemChange()
        {
            ItemConfig[] item = goodsManager.GetEquipedConsumables();
            
            // A slot index past the end of the equipped array, or an empty slot as checked below,
            // hides the display.
            if (item.Length <= SlotIndex)
            {
                gameObject.SetActive(false);
                return;
            }
            
            ItemConfig config = item[SlotIndex];
            
            if(config == null || config.ItemType == GoodsType.None)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            // The range is in ticks to match UpdateCooldown: a 1.5 s cooldown gives 1.5 ×
            // 10,000,000 = 15,000,000.
            CooldownSlider.maxValue = (long)(config.UsingCooldown*TimeSpan.TicksPerSecond);

            if (currentType != config.ItemType)
            {
                if (currentType != GoodsType.None)
                {
                    goodsManager.RemoveListener<int>(currentType, e => OnItemCountChange(), EventContextType.Scene);
                }

                IconImage.sprite = config.GameplaySprite;
                currentType = config.ItemType;
                OnItemCountChange();
                goodsManager.AddListener<int>(currentType, e => OnItemCountChange(), EventContextType.Scene);
            }
        }

        private void OnItemCountChange()
        {
            int value = goodsManager.GetGoodsValue<int>(currentType);

            if (value != currentValue)
            {
                CountText.text = value.ToString();
                
                currentValue = value;
            }
        }

        private void Update()
        {
            slowUpdate.ProceedOnFixedUpdate();
        }

        private void UpdateCooldown()
        {
            if (!IsRoundDisplay)
            {
                return;
            }

            // Remaining time in ticks is the slot's cooldown end minus the current local time;
            // zero or less hides the slider.
            currentCooldown = inventoryManager.GetEquipedItemColldownEnd(SlotIndex) - DateTime.Now.Ticks;
            CooldownSlider.gameObject.SetActive(currentCooldown > 0);
            
            CooldownSlider.value = currentCooldown;
        }

    }
}
