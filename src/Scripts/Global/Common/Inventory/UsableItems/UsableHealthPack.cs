/*
 * Heals the player by HealAmount when used, and plays a sound and the item animation. HealAmount
 * is public, so it can be set per component in the inspector.
 */
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Round.Player;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Inventory.UsableItems
{
    public class UsableHealthPack : MonoBehaviour, IUsableItem
    {
        public float HealAmount = 50;

        private IPlayerManager playerManager;
        private ISoundManager soundManager;

        public void InitItem(InjectroContext context)
        {
            playerManager = context.GetBean<IPlayerManager>();
            soundManager = context.GetBean<ISoundManager>();
        }
        
        public GoodsType GetItemType()
        {
            return GoodsType.HealthPacks;
        }
    
        public void UseItem()
        {
            soundManager.Play("Item/HealthPack");
            playerManager.HealPlayer(HealAmount);
            playerManager.PlayItemUsingAnimation(GetItemType());
        }
    }
}
