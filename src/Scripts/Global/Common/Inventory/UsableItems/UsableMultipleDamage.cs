/*
 * Raises the shooting damage multiplier for a limited time as a usable item. UseItem applies the
 * multiplier, starts the buff effect and records an end time in DateTime ticks. UpdateDamageMult,
 * run through slowUpdate from Update, checks that time. Once it has passed, ResetDamageMult sets
 * the multiplier back to 1.0 and stops the effect.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Injectro.Core;
using System;
using UnityEngine;

namespace Brarorix.Concept.Round.Inventory.UsableItems
{
    public class UsableMultipleDamage : MonoBehaviour, IUsableItem
    {
        [SerializeField, SelectiveString("VisualEffect")]
        private string effectType;

        [SerializeField, Tooltip("In seconds")]
        private int duration = 10;

        [SerializeField]
        private float multiplier = 4f;

        private IShootManager shootManager;
        private IPlayerManager playerManager;
        private IVFXManager visualEffectsManager;

        /// <summary>
        /// -1 while no buff is active. Using the item again during a buff overwrites the end time,
        /// extending the buff rather than stacking it.
        /// </summary>
        private long damageMultChangeBackTime = -1;

        /// <summary>
        /// Same value as TimeSpan.TicksPerSecond, so the default duration of 10 yields 100,000,000
        /// ticks.
        /// </summary>
        private const int SecondsToTicks = 10000000;
        private const float SlowUpdateTime = 1.0f;
        private SlowUpdateProc slowUpdate;

        private ParentedVFXParameters buffVFXParameters = new ParentedVFXParameters();

        public void InitItem(InjectroContext context)
        {
            shootManager = context.GetBean<IShootManager>();
            playerManager = context.GetBean<IPlayerManager>();
            visualEffectsManager = context.GetBean<IVFXManager>();
            slowUpdate = new SlowUpdateProc(UpdateDamageMult, SlowUpdateTime);
            
            buffVFXParameters.Set(effectType, playerManager.GetChestTransform());
        }

        public GoodsType GetItemType()
        {
            return GoodsType.QuadDamage;
        }

        public void UseItem()
        {
            damageMultChangeBackTime = DateTime.Now.Ticks + duration * SecondsToTicks;
            shootManager.SetDamageMultiplier(multiplier);
            playerManager.PlayItemUsingAnimation(GetItemType());
            visualEffectsManager.PlayEffect(buffVFXParameters);
        }

        private void Update()
        {
            slowUpdate.ProceedOnFixedUpdate();
        }

        private void UpdateDamageMult()
        {
            if (damageMultChangeBackTime < 0)
            {
                return;
            }

            if (damageMultChangeBackTime <= DateTime.Now.Ticks)
            {
                ResetDamageMult();
            }
        }

        private void ResetDamageMult()
        {
            // The multiplier is written as 1.0, not restored to whatever value it held before
            // UseItem.
            shootManager.SetDamageMultiplier(1.0f);
            damageMultChangeBackTime = -1;
            visualEffectsManager.StopEffect(buffVFXParameters);
        }
    }
}
