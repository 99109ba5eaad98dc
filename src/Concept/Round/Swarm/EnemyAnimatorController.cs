/*
 * Keeps an enemy's animation state on its Animator and decides whether a new state may replace the
 * current one. The constructor sets the two speed parameters and reads the clip lengths once.
 * IsCurrentAnimationPlaying compares the time since stateStartTime with those lengths, and
 * UpdateAnimationState, InAvaibleToMoveState and TimeSinceStartAttack all rely on it. Die and
 * Celebrate always count as playing, so Die is never left and Celebrate gives way only to a later
 * state or a forced one.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Swarm
{
    public class EnemyAnimatorController
    {
        private const string AttackAnimationClipName = "Attack";
        private const string HittedAnimationClipName = "Hitted";
        private const string DieAnimationClipName = "Die";

        private readonly Animator animator;
        private readonly float attackAnimationLength;
        private readonly float hittedAnimationLength;
        private readonly float deadAnimationLength;

        private int animationStateHash;
        private int emotionIDHash;
        private int attackSpeedHash;
        private int moveSpeedHash;

        private EnemyAnimationState currentState = EnemyAnimationState.Idle;
        private float stateStartTime;

        public EnemyAnimatorController(Animator animator, float attackSpeed, float movementAnimationSpeed)
        {
            this.animator = animator;
            InitHashes();
            animator.SetFloat(attackSpeedHash, attackSpeed);
            animator.SetFloat(moveSpeedHash, movementAnimationSpeed);
            // Clip lengths are at speed 1, so dividing gives the real duration: a 1.2 s clip at
            // attack speed 2 lasts 0.6 s. The -1 of a missing clip is not scaled.
            attackAnimationLength = GetClipLength(AttackAnimationClipName);
            if (attackAnimationLength != -1)
            {
                attackAnimationLength /= attackSpeed;
            }
            // A missing clip leaves -1, and elapsed time is never below -1, so that state never
            // counts as playing.
            hittedAnimationLength = GetClipLength(HittedAnimationClipName);
            deadAnimationLength = GetClipLength(DieAnimationClipName);
        }

        public bool AttackConfirmed { get; set; }

        // -1 when the enemy is not attacking
        public float TimeSinceStartAttack =>
            currentState == EnemyAnimationState.Attack && IsCurrentAnimationPlaying() ? Time.time - stateStartTime : -1;

        // a playing animation gives way only to a state that stands after it in EnemyAnimationState or to a forced one;
        // nothing follows Die
        public void UpdateAnimationState(EnemyAnimationState state, int emotionID = -1,
            bool avaibleToInterruptCurrentAnimation = false)
        {
            // Example: an attack that started 0.3 s ago with a 0.6 s length drops any request at
            // or before Attack in the enum unless it is forced. After 0.6 s every request is
            // taken.
            if (currentState == EnemyAnimationState.Die || (IsCurrentAnimationPlaying() && state <= currentState &&
                                                            !avaibleToInterruptCurrentAnimation))
            {
                return;
            }

            currentState = state;
            // Every check of elapsed time counts from here, so taking the same state again after
            // its animation has ended restarts it.
            stateStartTime = Time.time;
            animator.SetInteger(emotionIDHash, emotionID);
            animator.SetInteger(animationStateHash, (int) state);
        }

        /// <summary>
        /// An enemy may move only after its attack or hit animation has run out, and never in Die
        /// or Celebrate.
        /// </summary>
        public bool InAvaibleToMoveState()
        {
            return !IsCurrentAnimationPlaying();
        }

        public float GetAttackAnimationLength()
        {
            return attackAnimationLength;
        }

        public float GetDeadAnimationLength()
        {
            return deadAnimationLength;
        }

        private bool IsCurrentAnimationPlaying()
        {
            switch (currentState)
            {
                case EnemyAnimationState.Attack:
                    return Time.time - stateStartTime < attackAnimationLength;
                case EnemyAnimationState.Hitted:
                    return Time.time - stateStartTime < hittedAnimationLength;
                case EnemyAnimationState.Die:
                case EnemyAnimationState.Celebrate:
                    return true;
                default:
                    return false;
            }
        }

        private float GetClipLength(string clipName)
        {
            // The match is by exact clip name and the first match is used. It returns -1 when no
            // clip has that name.
            foreach (AnimationClip clip in animator.runtimeAnimatorController.animationClips)
            {
                if (clip.name == clipName)
                {
                    return clip.length;
                }
            }
            return -1;
        }

        /// <summary>
        /// The hashes are computed once so the Set calls do not hash strings. The names must match
        /// the parameters of the controller.
        /// </summary>
        private void InitHashes()
        {
            animationStateHash = Animator.StringToHash("AnimationState");
            emotionIDHash = Animator.StringToHash("EmotionID");
            attackSpeedHash = Animator.StringToHash("AttackSpeed");
            moveSpeedHash = Animator.StringToHash("MoveSpeed");
        }
    }
}
