/*
 * Wraps a boss Animator in an AnimatorOverrideController so the clips behind the Action and Hit
 * states can be swapped at run time, and drives the animator through hashed parameters.
 * StartAction and AnimateHit replace the matching clip when a new one is given, then fire their
 * trigger. SetAnimatorState writes a BossAnimationState value as an integer parameter, and
 * StartAction sets it to Action before triggering.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Boss
{
    public class SimpleBossAnimatorController : IBossAnimatorController
    {
        private const string ActionAnimationClipName = "Action";
        private const string HitAnimationClipName = "Hit";

        private readonly Animator mainAnimator;
        private readonly AnimatorOverrideController animatorOverrideController;

        private int animationStateHash;
        private int moveSpeedHash;
        private int actionSpeedHash;

        private int celebrateTypeHash;
        private int dieTypeHash;
        private int hittedHash;
        private int proseedActionHash;

        private AnimationClip lastActionAnimationClip;
        private AnimationClip lastHitAnimationClip;

        public SimpleBossAnimatorController(Animator animator)
        {
            mainAnimator = animator;

            // The override starts from the animator's existing controller and then replaces it, so
            // clip swaps made through it apply to this animator.
            animatorOverrideController = new AnimatorOverrideController(mainAnimator.runtimeAnimatorController);
            mainAnimator.runtimeAnimatorController = animatorOverrideController;
            mainAnimator.runtimeAnimatorController.name = "OverridedAnimator";

            InitHashes();
        }

        public void StartAction(AnimationClip clip)
        {
            // Assignment is skipped when the clip is null or the same as last time. A null clip
            // leaves the previous override in place, and the trigger still fires.
            if (clip != null && !clip.Equals(lastActionAnimationClip))
            {
                animatorOverrideController[ActionAnimationClipName] = clip;
                lastActionAnimationClip = clip;
            }

            StartAction();
        }

        public void SetAnimatorState(BossAnimationState state)
        {
            mainAnimator.SetInteger(animationStateHash, (int) state);
        }

        public void SetActionSpeed(float speed)
        {
            mainAnimator.SetFloat(actionSpeedHash, speed);
        }

        public void StartAction()
        {
            SetAnimatorState(BossAnimationState.Action);
            mainAnimator.SetTrigger(proseedActionHash);
        }

        public void UpdateMoveVector(Vector2 moveVector)
        {
            // Only the x component reaches the animator, as MoveSpeed.
            mainAnimator.SetFloat(moveSpeedHash, moveVector.x);
        }

        public void AnimateHit()
        {
            mainAnimator.SetTrigger(hittedHash);
        }

        public void AnimateHit(AnimationClip clip)
        {
            if (clip != null && !clip.Equals(lastHitAnimationClip))
            {
                animatorOverrideController[HitAnimationClipName] = clip;
                lastHitAnimationClip = clip;
            }

            AnimateHit();
        }

        public void AnimatorControllerUpdate()
        {
            return;
        }

        protected void InitHashes()
        {
            animationStateHash = Animator.StringToHash("AnimationState");
            moveSpeedHash = Animator.StringToHash("MoveSpeed");
            actionSpeedHash = Animator.StringToHash("ActionSpeed");
            // The Hit trigger parameter and the overridden Hit clip share the same name string.
            hittedHash = Animator.StringToHash(HitAnimationClipName);
            proseedActionHash = Animator.StringToHash("ProseedAction");
        }
    }
}
