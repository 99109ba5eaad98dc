/*
 * Tutorial agent that completes when the element is pressed and then released; a release counts
 * only after a press on this element was seen.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Brarorix.Concept.Global.Tutorial
{
	public class ClickTutorialAgent : BaseTutorialAgent, IPointerDownHandler, IPointerUpHandler
	{
		[SerializeField]
		private bool onlyTutorialButton;

		private bool isPointerDown;

		public override void ActivateAgent()
		{
			base.ActivateAgent();
			if (onlyTutorialButton)
			{
				gameObject.SetActive(true);
			}
		}

		public override void DisableAgent()
		{
			base.DisableAgent();
			if (onlyTutorialButton)
			{
				// Hiding is delayed by 0.1 s through Invoke, so the object stays visible briefly
				// after the agent is disabled.
				Invoke("DeferedDeactivate", 0.1f);
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			isPointerDown = true;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (isPointerDown)
			{
				AgentProcesed();
			}
			isPointerDown = false;
		}

		private void DeferedDeactivate()
		{
			gameObject.SetActive(false);
		}
	}
}
