/*
 * Base for UI elements that take part in a tutorial. It registers with the tutorial manager after
 * injection and is switched on and off by that manager. While active, it reports focus changes and
 * completion back to it. Activation can add an Animator with an extra controller, which is removed
 * again on disable.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Tutorial
{
	public abstract class BaseTutorialAgent : MonoBehaviour, IPostResolved, IFocusHandler
	{
		[SerializeField][SelectiveString("TutorialUIElements")]
		private string agentKey;

		[SerializeField]
		private AnimatorOverrideController additionalAnimatorController;

		[Inject] private ITutorialManager tutorialManager;

		protected bool IsActive;

		private bool inFocus;
		private Animator curAnimator;

		public RectTransform RectTransform => transform as RectTransform;

		public Canvas ParentCanvas => GetComponentInParent<Canvas>();

		public void PostResolved()
		{
			tutorialManager.TutorialAgentResolved(this);
		}

		public virtual void ActivateAgent()
		{
			IsActive = true;

			if (additionalAnimatorController)
			{
				curAnimator = gameObject.AddComponent<Animator>();
				curAnimator.runtimeAnimatorController = additionalAnimatorController;
			}
		}

		public virtual void DisableAgent()
		{
			IsActive = false;
			if (curAnimator)
			{
				Destroy(curAnimator);
			}
		}

		public string GetAgentKey()
		{
			return agentKey;
		}

		public void OnFocus()
		{
			// Focus is tracked even while the agent is inactive, so IsAgentInFocus is correct at
			// activation time; only active agents notify the manager.
			inFocus = true;

			if (!IsActive)
			{
				return;
			}

			tutorialManager.TutorialAgentFocus(this);
		}

		public void OnFocusLost()
		{
			inFocus = false;

			if (!IsActive)
			{
				return;
			}

			tutorialManager.TutorialAgentFocusLost(this);
		}

		public bool IsAgentInFocus()
		{
			return inFocus;
		}

		/// <summary>
		/// Completion is reported once per activation, because DisableAgent clears IsActive and
		/// later calls then return early.
		/// </summary>
		protected virtual void AgentProcesed()
		{
			if (IsActive == false)
			{
				return;
			}

			tutorialManager.TutorialAgentProcessed(this);
			DisableAgent();
		}
	}
}
