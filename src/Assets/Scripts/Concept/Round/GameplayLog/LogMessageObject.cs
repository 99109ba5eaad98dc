/*
 * A popup that shows a log text and plays a drop animation whose clip can be swapped for each
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Round.GameplayLog
{
    public class LogMessageObject : MonoBehaviour
    {
        private const string AnimationName = "GameplayLogDrop";
        
        [SerializeField] private Text messageText;
        [SerializeField] private Animator animator;
        
        private AnimatorOverrideController animatorOverrideController;
        
        [SerializeField]
        private float animtionLength = 2f;

        private int startAnimHash = -1;
     
        private void Awake()
        {
            // Wrapping the shared controller in a new override controller lets this instance
            // change its clip without changing the controller other instances use.
            animatorOverrideController = new AnimatorOverrideController(animator.runtimeAnimatorController);
            animator.runtimeAnimatorController = animatorOverrideController;
        }


        public float GetAnimationLength()
        {
            return animtionLength;
        }
        
        public void ReplaceAnimation(AnimationClip animationClip)
        {
            animatorOverrideController[AnimationName] = animationClip;
            // The clip's own length replaces the serialized default of 2 seconds.
            animtionLength = animationClip.length;
        }

        public void SetMessageText(string message)
        {
            // A prefab with no Text reference ignores the message.
            if (messageText == null)
            {
                return;   
            }

            messageText.text = message;
        }
    }
}
