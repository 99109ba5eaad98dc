/*
 * Creates, animates, expires and collects the pick-ups of a round. DropPickUp either queues a
 * PickUpDropper for a batch or places one object at once. A single drop takes a pooled object,
 * registers a PickUpContainer for it, starts its drop animation and plays the drop sound and
 * effect. Each frame, Update advances drop animations, starting an indicator effect when one
 * finishes, and lets queued droppers release their next type. A slow periodic pass returns expired
 * objects to the pool and discards emptied droppers. Collection finds the container by object and
 * dispatches on the object's runtime type.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Round.AvaliableArea;
using Brarorix.Concept.Round.GameplayLog;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.PickUp
{
    [Singleton]
    public class PickUpManager : MonoBehaviour, IPickUpManager, IPostResolved
    {
        [Inject] private IScenarioManager scenarioManager;

        [Inject] private IPoolManager poolManager;

        [Inject] private ISoundManager soundManager;

        [Inject] private IVFXManager vfxManager;

        [Inject] private IAvaliableAreaManager avaliableAreaManager;

        [Inject] private IGameplayLogManager logManager;

        [SerializeField] private PickUpDataBase dataBase;

        [SerializeField] private LayerMask dropSurfaceLayerMask;


        private const float SlowUpdateDelay = 3f;
        private const float MaxDropTime = 0.3f;

        /// <summary>
        /// Every live pick-up; the slow pass scans this list for expiry.
        /// </summary>
        private readonly List<PickUpContainer> pickUpObjects = new List<PickUpContainer>();

        /// <summary>
        /// Pick-ups whose drop animation is still running; each is removed once UpdateDropAnim
        /// returns false.
        /// </summary>
        private readonly List<PickUpContainer> animatedPickUpObjects = new List<PickUpContainer>();

        /// <summary>
        /// Scratch list shared by AnimUpdate and CheckNeedDestroyPickUpObjet, and cleared at the
        /// end of each. It lets items be removed after a foreach finishes rather than during it.
        /// </summary>
        private readonly List<PickUpContainer> pickUpObjectsToDestroy = new List<PickUpContainer>();

        private readonly List<PickUpDropper> pickUpDroppers = new List<PickUpDropper>();

        // map to search PickUpContainer by BasePickUpObject 
        private readonly Dictionary<BasePickUpObject, PickUpContainer> containerByObject
            = new Dictionary<BasePickUpObject, PickUpContainer>();

        //maps for decrease coupling
        private Dictionary<Type, Action<PickUpContainer>> proceedPlayerCollectPcikUpObjectMap;

        /// <summary>
        /// Settings by type, filled in InitPickUpContainers. If a type is missing here, DropPickUp
        /// returns without spawning anything.
        /// </summary>
        private Dictionary<PickUpType, PickUpSettings> pickUpSettings;

        private SlowUpdateProc slowUpdateProc;

        /// <summary>
        /// Incremented for each directed effect to give it an id. As a ushort it wraps to 0 after
        /// 65535.
        /// </summary>
        private ushort lastVFXID;

        /// <summary>
        /// Called once injection is done. The settings and handler maps must exist before any drop
        /// or collect. The slow pass cannot run until slowUpdateProc is set, which is why Update
        /// checks it for null.
        /// </summary>
        public void PostResolved()
        {
            Init();

            slowUpdateProc = new SlowUpdateProc(SlowUpdate, SlowUpdateDelay);
        }

        public void PlayerCollectPickUp(BasePickUpObject pickUpObject)
        {
            if (pickUpObject == null)
            {
                return;
            }

            // Objects that DropPickUp never registered, or that are already back in the pool, have
            // no container and are ignored.
            containerByObject.TryGetValue(pickUpObject, out PickUpContainer pickUpContainer);

            if (pickUpContainer == null)
            {
                return;
            }

            // The lookup uses the exact runtime type, so a subclass of MoneyPickUpObject would not
            // match and collecting it would do nothing.
            if (proceedPlayerCollectPcikUpObjectMap.ContainsKey(pickUpObject.GetType()))
            {
                proceedPlayerCollectPcikUpObjectMap[pickUpObject.GetType()]
                    .Invoke(pickUpContainer);
            }
        }

        public void DropPickUp(PickUpType[] pickUpTypes, Vector3 position)
        {
            // Batch drops are spread over frames. A type is used up even if the single drop below
            // rejects the position.
            pickUpDroppers.Add(new PickUpDropper(pickUpTypes, position, MaxDropTime));
        }

        public void DropPickUp(PickUpType pickUpType, Vector3 position)
        {
            if (!IsAvailableToDrop(position))
            {
                return;
            }

            pickUpSettings.TryGetValue(pickUpType, out PickUpSettings pickUpDropSettings);

            if (pickUpDropSettings == null)
            {
                return;
            }

            PickUpContainer pickUpObject = new PickUpContainer
            {
                PickUpType = pickUpType,
                DropTime = Time.time,
                AutoDestroyDelay = pickUpDropSettings.AutoDestroyDelay
            };

            // The pooled object is the dictionary key, so Add throws if the pool hands out an
            // object that is still registered.
            BasePickUpObject basePuckUpObject = poolManager.GetFromPool(pickUpDropSettings.PickUpPrefab);

            containerByObject.Add(basePuckUpObject, pickUpObject);

            pickUpObject.PickUpObject = basePuckUpObject;

            // Uses the database defaults unless the settings ask for a custom animation.
            PickUpDropAnimationSettings dropAnimationSettings =
                !pickUpDropSettings.UseCustomDropAnimationSettings
                    ? dataBase.DefaultDropAnimationSettings
                    : pickUpDropSettings.CustomDropAnimationSettings;

            basePuckUpObject.InitDropAnimation(
                dropSurfaceLayerMask,
                position,
                dropAnimationSettings);

            ProceedDropFX(pickUpDropSettings, basePuckUpObject.transform);

            // The container goes into both lists: the full list governs expiry, and the animated
            // list holds it only until the drop animation ends.
            pickUpObjects.Add(pickUpObject);

            animatedPickUpObjects.Add(pickUpObject);
        }

        /// <summary>
        /// The order is slow pass, animations, then new drops, so a pick-up dropped this frame
        /// first animates on the next frame.
        /// </summary>
        private void Update()
        {
            if (slowUpdateProc != null)
            {
                slowUpdateProc.ProceedOnFixedUpdate();
            }

            AnimUpdate();

            DropUpdate();
        }

        private void DropUpdate()
        {
            if (pickUpDroppers.Count <= 0)
            {
                return;
            }

            // Droppers are not removed here. Emptied ones keep being checked until ClearDroppers
            // runs on the slow pass, and NeedDrop returns false for them.
            foreach (PickUpDropper pickUpDropper in pickUpDroppers)
            {
                if (pickUpDropper.NeedDrop())
                {
                    DropPickUp(pickUpDropper.GetPickUpTypeToDrop(), pickUpDropper.GetDropPosition());
                }
            }
        }

        private void ClearDroppers()
        {
            pickUpDroppers.RemoveAll(dropper => dropper.IsEndDrop());
        }

        private void AnimUpdate()
        {
            foreach (PickUpContainer pickUpObject in animatedPickUpObjects)
            {
                // A false return marks the end of the drop animation. The object then gets an
                // indicator effect at its resting position, and the parameters are kept so
                // DestroyPickUpObject can stop that effect.
                if (!pickUpObject.PickUpObject.UpdateDropAnim())
                {
                    pickUpObjectsToDestroy.Add(pickUpObject);

                    SimpleDirectedVFXParameters vfxParameters = new SimpleDirectedVFXParameters();
                    vfxParameters
                        .Set(pickUpObject.PickUpObject.transform.position, Vector3.up)
                        .Set(pickUpSettings[pickUpObject.PickUpType].IndicatorVFX, lastVFXID++);

                    pickUpObject.IndicatorVFXParameters = vfxParameters;
                    vfxManager.PlayEffect(vfxParameters);
                }
            }

            foreach (PickUpContainer pickUpObject in pickUpObjectsToDestroy)
            {
                animatedPickUpObjects.Remove(pickUpObject);
            }

            pickUpObjectsToDestroy.Clear();
        }

        private void SlowUpdate()
        {
            CheckNeedDestroyPickUpObjet();
            ClearDroppers();
        }

        /// <summary>
        /// Expired objects are collected first and destroyed afterwards, because
        /// DestroyPickUpObject removes from pickUpObjects, which must not change during its own
        /// foreach.
        /// </summary>
        private void CheckNeedDestroyPickUpObjet()
        {
            foreach (PickUpContainer pickUpObject in pickUpObjects)
            {
                if (pickUpObject.IsNeedDestroy())
                {
                    pickUpObjectsToDestroy.Add(pickUpObject);
                }
            }

            foreach (PickUpContainer pickUpObject in pickUpObjectsToDestroy)
            {
                DestroyPickUpObject(pickUpObject);
            }

            pickUpObjectsToDestroy.Clear();
        }

        private bool IsAvailableToDrop(Vector3 position)
        {
            return avaliableAreaManager.IsInArea(position);
        }

        /// <summary>
        /// Undoes every registration made in DropPickUp, and works whether or not the drop
        /// animation has finished. The object's position is read before the pool return, which
        /// comes last.
        /// </summary>
        private void DestroyPickUpObject(PickUpContainer pickUpObject)
        {
            if (pickUpObjects.Contains(pickUpObject))
            {
                pickUpObjects.Remove(pickUpObject);
            }

            if (pickUpSettings.ContainsKey(pickUpObject.PickUpType))
            {
                DestroyFx(pickUpSettings[pickUpObject.PickUpType],
                    pickUpObject.PickUpObject.transform.position);
            }

            if (pickUpObject.IndicatorVFXParameters != null)
            {
                vfxManager.StopEffect(pickUpObject.IndicatorVFXParameters);
            }

            if (animatedPickUpObjects.Contains(pickUpObject))
            {
                animatedPickUpObjects.Remove(pickUpObject);
            }

            containerByObject.Remove(pickUpObject.PickUpObject);

            poolManager.ReturnToPool(pickUpObject.PickUpObject);
        }

        /// <summary>
        /// Reached through the type map. It shows the log, raises the scenario event and plays the
        /// collect sound before destroying, because destruction hands the object back to the pool.
        /// </summary>
        private void PlayerColletMoney(PickUpContainer pickUpObject)
        {
            MoneyPickUpObject moneyPickUp = pickUpObject.PickUpObject as MoneyPickUpObject;

            if (moneyPickUp == null)
            {
                return;
            }

            int money = moneyPickUp.GetMoneyCout();

            logManager.ShowLogMassage(GameplayLogType.MoneyLootLog, money, pickUpObject.PickUpObject.transform.position);

            scenarioManager.GetEventsProcessor().MoneyCollected(money);

            ProceedCollectFX(pickUpObject.PickUpType, moneyPickUp.transform.position);

            DestroyPickUpObject(pickUpObject);
        }

        private void ProceedCollectFX(PickUpType pickUpType, Vector3 position)
        {
            pickUpSettings.TryGetValue(pickUpType, out PickUpSettings pickUpDropSettings);

            if (pickUpDropSettings == null)
            {
                return;
            }

            soundManager.Play(pickUpDropSettings.CollectSoundType, position);
        }

        private void ProceedDropFX(PickUpSettings pickUpSettings, Transform vfxParent)
        {
            soundManager.Play(pickUpSettings.DropSoundType, vfxParent.position);

            ParentedVFXParameters vfxParameters = new ParentedVFXParameters(pickUpSettings.DropVFX, vfxParent);
            vfxManager.PlayEffect(vfxParameters);
        }

        private void DestroyFx(PickUpSettings settings, Vector3 position)
        {
            SimpleDirectedVFXParameters vfxParameters = new SimpleDirectedVFXParameters();
            vfxParameters.Set(position, Vector3.up).Set(settings.DestroyVFX, lastVFXID++);
            vfxManager.PlayEffect(vfxParameters);
        }

        private void Init()
        {
            InitPickUpContainers();
            InitProceedPlayerCollectPcikUpObjectMap();
        }

        private void InitPickUpContainers()
        {
            pickUpSettings = new Dictionary<PickUpType, PickUpSettings>();

            foreach (PickUpSettings pickUpDropContainer in dataBase.PickUps)
            {
                // Preloads two instances per prefab. Add throws if two settings entries share a
                // PickUpType.
                poolManager.InitPoolingPrefab(pickUpDropContainer.PickUpPrefab.gameObject, 2);

                pickUpSettings.Add(pickUpDropContainer.PickUpType, pickUpDropContainer);
            }
        }

        private void InitProceedPlayerCollectPcikUpObjectMap()
        {
            // Only MoneyPickUpObject has a collect handler; any other pick-up type is ignored on
            // collection.
            proceedPlayerCollectPcikUpObjectMap = new Dictionary<Type, Action<PickUpContainer>>
            {
                {typeof(MoneyPickUpObject), PlayerColletMoney}
            };
        }
    }
}
