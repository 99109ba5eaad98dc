/*
 * Drives a pooled boss model through one action at a time (a melee attack or a summon), along with
 * route movement, hit reactions, death and celebration. Init fetches the model from the pool and
 * builds an animator controller and a movement assistant around it. Update then runs the chosen
 * action, the movement step and the death timer, in that order, every frame. StartActionByID picks
 * the action and an optional count; each counted hit or summon lowers the count, and reaching zero
 * reports once to the finish callback. The state field gates both actions and movement, so dying
 * or celebrating stops them.
 */
using System;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Round.Boss;
using Brarorix.Concept.Round.MovementAssistant;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Boss
{
    public class SimpleBoss : BaseBoss
    {
        [SerializeField] private MeleeAttakStuff meleeAttakStuff;
        [SerializeField] private HitStuff hitStuff;
        [SerializeField] private MovementAssistantSettings movementAssistantSettings;
        [SerializeField] private AnimationClip summoningAnimationClip;
        /// <summary>
        /// Damage that must pile up across hits before a hit animation may play; see BossHit.
        /// </summary>
        [SerializeField] private float stunDamageThreashold;
        /// <summary>
        /// Seconds between StartBossDie and EndBossDie, measured by ProceedDie.
        /// </summary>
        [SerializeField] private float dieDelay = 3;

        private IPoolManager poolManager;
        private IPlayerManager playerManager;
        private ISoundManager soundManager;
        private IVFXManager visualEffectsManager;

        private Transform currentBossTransform;
        private BossMovementAssistant bossMovementAssistant;
        private SimpleBossAnimatorController animatorController;
        private SimpleBossActionTypes currentActionState = SimpleBossActionTypes.None;

        /// <summary>
        /// A value of -1 means no limit, because SubstructActionCount only lowers positive values,
        /// so the action repeats until it is changed. Zero blocks all actions through
        /// ActionAvailable.
        /// </summary>
        private int actionCount = -1;
        /// <summary>
        /// True only while a positive count is running, so the finish callback fires once when that
        /// count reaches zero.
        /// </summary>
        private bool isProseedCountedAction;

        private float startBossDieTime;
        private SimpleBossState simpleBossState;
        private float accumulatedDamage;
        
        /// <summary>
        /// Reused for every melee hit effect rather than allocated per hit.
        /// </summary>
        private SimpleDirectedVFXParameters effectParams = new SimpleDirectedVFXParameters();

        public override Enum GetActionEnum()
        {
            return (SimpleBossActionTypes) currentActionState;
        }

        public override void MoveOnRoute(Transform[] route)
        {
            if (bossMovementAssistant == null)
                return;

            bossMovementAssistant.SetRoute(route);
        }

        public override void StartActionByID(int id, int count = -1)
        {
            // Ids not defined in SimpleBossActionTypes are ignored, leaving the current action and
            // count untouched.
            if (!Enum.IsDefined(typeof(SimpleBossActionTypes), id))
                return;

            currentActionState = (SimpleBossActionTypes) id;
            actionCount = count;

            // Example: a count of 3 sets the flag and allows three actions. The default -1 leaves
            // the flag false, so no finish callback is ever sent.
            isProseedCountedAction = actionCount > 0;
        }

        public override void Init(InjectroContext context, IBossFinishAction finishAction, Vector3 position,
            Quaternion rotation)
        {
            base.Init(context, finishAction, position, rotation);

            poolManager = context.GetBean<IPoolManager>();
            playerManager = context.GetBean<IPlayerManager>();
            soundManager = context.GetBean<ISoundManager>();
            visualEffectsManager = context.GetBean<IVFXManager>();

            // A boss initialised again first hands its previous model back to the pool.
            ReturnToPoolBossModel();

            currentBossTransform = poolManager.GetFromPool(BossPrefab, position, rotation).transform;

            var animator = currentBossTransform.GetComponent<Animator>();
            // The animator controller and movement assistant below both depend on this Animator.
            if (animator == null)
                throw new Exception("Boss object doesn't have animator");

            animatorController = new SimpleBossAnimatorController(animator);

            bossMovementAssistant = new BossMovementAssistant(animatorController, context, currentBossTransform,
                movementAssistantSettings);

            // With the start time at float.MaxValue, Time.time minus it is hugely negative, so
            // ProceedDie never reaches dieDelay before StartBossDie sets a real time.
            startBossDieTime = float.MaxValue;
            simpleBossState = SimpleBossState.Default;
        }

        public override void SetLookAtDirection(Vector3 direction)
        {
            if (bossMovementAssistant == null)
                return;

            bossMovementAssistant.SetLookAtDirection(direction);
        }

        public override Transform GetBossTransform() => currentBossTransform;

        public override void BossHit(Hittable hittable, float damage, Vector3 hitPoint)
        {
            base.BossHit(hittable, damage, hitPoint);
            
            soundManager.Play("Hit/BulletHit", hitPoint);
			// Damage keeps adding up even when the animation is blocked. Example: with a threshold
			// of 50, three hits of 20 give totals of 20, 40 and 60. Only the third plays a hit
			// animation, provided hitStuff allows it and the assistant is not slowing down, and
			// then the total resets to zero.
			accumulatedDamage += damage;
			
            if (!hitStuff.HitAvailable() || bossMovementAssistant.GetMoveState() == MoveState.SlowDown || accumulatedDamage < stunDamageThreashold)
                return;

            animatorController.AnimateHit(hitStuff.GetRandomAnimation(hittable.HittableType));

            accumulatedDamage = 0;
        }

        private enum SimpleBossState
        {
            Default,
            Death,
            Celebrate
        }

        protected override void EndBossDie()
        {
            base.EndBossDie();
            ReturnToPoolBossModel();
        }

        protected override void StartBossDie()
        {
            // Keeps repeated death calls from restarting the timer or running the base death logic
            // twice.
            if (IsDead || simpleBossState == SimpleBossState.Death)
                return;

            base.StartBossDie();
            startBossDieTime = Time.time;

            simpleBossState = SimpleBossState.Death;
            animatorController.SetAnimatorState(BossAnimationState.Die);
        }

        public override void Celebrate()
        {
            // Leaving Default stops both actions and route movement, since ActionAvailable and
            // MovementAssistantUpdate check this state.
            simpleBossState = SimpleBossState.Celebrate;
            animatorController.SetAnimatorState(BossAnimationState.Celebrate);
        }

        private void ReturnToPoolBossModel()
        {
            if (currentBossTransform == null)
                return;

            poolManager.ReturnToPool(currentBossTransform);
        }

        private void Update()
        {
            // Each frame: start or continue the action, step along the route, then check whether
            // the death delay has run out.
            ProceedAction();
            MovementAssistantUpdate();
            ProceedDie();
        }

        private void ProceedAction()
        {
            if (!ActionAvailable())
                return;

            switch (currentActionState)
            {
                case SimpleBossActionTypes.MeleeAttak:
                    ProceedMeleeAttak();
                    break;

                case SimpleBossActionTypes.SummonMinions:
                    ProceedSummoning();
                    break;
            }
        }

        private void ProceedDie()
        {
            if (IsDead)
                return;

            // Example: with dieDelay 3 and death started at 10 s, EndBossDie runs on the first
            // frame at or after 13 s.
            if (Time.time - startBossDieTime < dieDelay)
                return;

            EndBossDie();
        }

        private void ProceedMeleeAttak()
        {
            // Melee only proceeds while the assistant reports Idle, so the boss does not strike
            // while moving.
            if (bossMovementAssistant.GetMoveState() != MoveState.Idle)
                return;

            // Lands the damage of a swing already started once its confirm time has passed.
            // AttackHitConfirmed stops the same swing landing twice.
            if (!meleeAttakStuff.AttackHitConfirmed && meleeAttakStuff.HitConfirmeTime <= Time.time)
                AttakHit();

            var currentPosition = GetBossTransform().position;

            // A new swing starts only when meleeAttakStuff allows it for the current time and the
            // distance to TargetPosition; StartAttackHit supplies the clip to play.
            if (!meleeAttakStuff.MeleeAttakAvailable(Time.time,
                Vector3.Distance(currentPosition, TargetPosition)))
                return;

            animatorController.StartAction(meleeAttakStuff.StartAttackHit());
        }

        private void ProceedSummoning()
        {
            if (bossMovementAssistant.GetMoveState() != MoveState.Idle)
                return;

            // On every frame the assistant reports Idle, the summon clip is triggered and the
            // count is lowered once.
            animatorController.StartAction(summoningAnimationClip);
            SubstructActionCount();
        }

        private void AttakHit()
        {
            var currentPosition = GetBossTransform().position;

            playerManager.HitPlayer(meleeAttakStuff.GetDamage(),currentPosition );

            effectParams.Set(meleeAttakStuff.HitVisualEffect);
            
            // The effect offset is local to the boss, so it is turned into a world point that
            // follows the boss's position and facing.
            effectParams.Position = GetBossTransform().TransformPoint(meleeAttakStuff.EffectLocalOffset);
            effectParams.Direction = GetBossTransform().forward;

            visualEffectsManager.PlayEffect(effectParams);
            soundManager.Play(meleeAttakStuff.HitSoundEffect, currentPosition);

            meleeAttakStuff.AttackHitConfirmed = true;
            // Lowering the count here means a melee action counts when its damage lands, not when
            // the swing starts.
            SubstructActionCount();
        }

        private void MovementAssistantUpdate()
        {
            if (bossMovementAssistant == null || simpleBossState != SimpleBossState.Default)
                return;

            bossMovementAssistant.MovementOnRouteUpdate();
        }

        private bool ActionAvailable()
        {
            return actionCount != 0 && !IsDead && simpleBossState == SimpleBossState.Default;
        }

        private void SubstructActionCount()
        {
            // Example: a count of 2 goes to 1, then to 0. At 0 the callback fires and the flag
            // clears, so later calls at 0 do nothing more. A count of -1 is never lowered.
            if (actionCount > 0)
                actionCount--;

            if (actionCount != 0 || !isProseedCountedAction)
                return;

            BossFinishAction.OnFinishCountedActions();
            isProseedCountedAction = false;
        }
    }
}
