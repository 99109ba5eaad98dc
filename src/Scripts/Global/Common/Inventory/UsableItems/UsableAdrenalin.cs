/*
 * Slows game time as a usable item. UseItem lowers Time.timeScale, records an end time and starts
 * the buff effect and sound. While the effect runs, Update polls that end time through
 * SlowUpdateProc. Once the end time passes, ResetScale restores normal time and the effect is
 * stopped. A scene unload also resets the time scale.
 */
using UnityEngine;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Round.Player;
using Brarorix.Injectro.Core;
using System;
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Sound;

namespace Brarorix.Concept.Round.Inventory.UsableItems
{
    public class UsableAdrenalin : MonoBehaviour, IUsableItem
    {
        [SerializeField, SelectiveString("VisualEffect")]
        private string effectType;

        [SerializeField, Tooltip("In seconds")]
        private int effectDuration = 10;

        [SerializeField]
        private float timeScale = 0.5f;

        private IPlayerManager playerManager;
        private ILoadSceneManager loadSceneManager;
        private IVFXManager visualEffectsManager;
        private ISoundManager soundManager;

        /// <summary>
        /// End time in DateTime ticks, or -1 when no effect is running. Wall-clock time is used
        /// because Time.timeScale also slows Unity's own scaled clock.
        /// </summary>
        private long timeToStop = -1;
        private const float SlowUpdateDeltaTime = 0.2f;
        private SlowUpdateProc slowUpdateProc;

        private ParentedVFXParameters buffVFXParameters = new ParentedVFXParameters();

        public void InitItem(InjectroContext context)
        {
            playerManager = context.GetBean<IPlayerManager>();
            loadSceneManager = context.GetBean<ILoadSceneManager>();
            visualEffectsManager = context.GetBean<IVFXManager>();
            soundManager = context.GetBean<ISoundManager>();
            slowUpdateProc = new SlowUpdateProc(UpdateEffect, SlowUpdateDeltaTime);

            loadSceneManager.AddListener(new UnloadSceneEvent(),
                energyEvent => { ResetScale(); }, EventContextType.Scene);
            buffVFXParameters.Set(effectType, playerManager.GetChestTransform());
        }

        public GoodsType GetItemType()
        {
            return GoodsType.Adrenalin;
        }

        public void UseItem()
        {
            Time.timeScale = timeScale;
            // An effectDuration of 10 gives 10 * TicksPerSecond = 100,000,000 ticks, which is ten
            // real seconds at any time scale. Using the item again restarts the count.
            timeToStop = DateTime.Now.Ticks + effectDuration * TimeSpan.TicksPerSecond;
            playerManager.PlayItemUsingAnimation(GetItemType());
            visualEffectsManager.PlayEffect(buffVFXParameters);
            soundManager.Play("Item/Adrenalin");
        }

        private void Update()
        {
            // Polling stops once ResetScale sets -1.
            if (timeToStop >= 0)
            {
                slowUpdateProc.ProceedOnFixedUpdate();
            }
        }

        private void UpdateEffect()
        {
            if (DateTime.Now.Ticks >= timeToStop)
            {
                ResetScale();
                visualEffectsManager.StopEffect(buffVFXParameters);
            }
        }

        private void ResetScale()
        {
            Time.timeScale = 1f;
            timeToStop = -1;
        }
    }
}
