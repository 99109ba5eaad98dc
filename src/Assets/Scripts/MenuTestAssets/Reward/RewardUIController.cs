/*
 * Turns a reward, given as a goods type and count, into an icon and a caption and hands them to
 * the reward view, which adds one row per call. Item-like goods take their icon from the item
 * config and show the count as text. BoughtWeapons passes the count to GetWeaponWithMaxUpgrades
 * and shows the translated weapon name with its sprite. Any other type throws.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;
using System;
using UnityEngine;

namespace Brarorix.Concept.Menu.Reward
{
    [Singleton]
    public class RewardUIController: BaseUIController, IRewardUIController
    {
        [Inject]
        private IRewardView view;
        [Inject]
        private IItemManager itemManager;
        [Inject]
        private IWeaponManager weaponManager;
        [Inject]
        private ILocalizationManager localizationManager;
        
        public void DisplayReward(GoodsType goodType, int count)
        {
            string countText;
            Sprite sprite;            
            
            // Both out values are assigned on every branch that does not throw, so the view always
            // gets a sprite and a caption.
            GetGoodsTypeInfo(goodType, count, out countText, out sprite);
            
            view.DisplayReward(sprite, countText);
        }

        private void GetGoodsTypeInfo(GoodsType goodType, int count, out string countText, out Sprite sprite)
        {
            switch (goodType)
            {
                case GoodsType.Money:
                case GoodsType.Crystalls:
                case GoodsType.HealthPacks:
                case GoodsType.BronzeCrate:
                case GoodsType.SilverCrate:
                case GoodsType.GoldCrate:
                case GoodsType.AmmoBag:
                case GoodsType.Grenades:
                case GoodsType.SmallBattery:
                case GoodsType.BigBattery:
                case GoodsType.Adrenalin:
                case GoodsType.QuadDamage:
                    sprite = itemManager.GetItemConfig(goodType).Icon;
                    countText = count.ToString();
                    break;
                
                case GoodsType.BoughtWeapons:
                    // Here the count is used as the lookup argument, not as a quantity, and no
                    // number is shown for weapons.
                    var config = weaponManager.GetWeaponWithMaxUpgrades(count);
                    countText = localizationManager.Translate(config.NameKey);
                    sprite = config.Sprite;
                    break;
                default:
                    // The throw happens before the view is touched, so no row is added. Inside
                    // RewardView.OpenWithRewards, it also stops the remaining rewards from being
                    // displayed.
                    throw new Exception($"Not handled type: '{goodType}' for reward display!");
            }
        }
    }
}
