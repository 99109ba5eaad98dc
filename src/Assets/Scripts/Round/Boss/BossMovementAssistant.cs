/*
 * Connects the base movement assistant's hooks to a boss's animator and the scenario. Each
 * movement update sets the Move state with the move vector. Slowing down reports that the final
 * route point is reached, and stopping returns the animator to Idle with zero movement.
 */
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Round.Scenario;
using NSubstitute;
using UnityEngine;

namespace Brarorix.Concept.Round.Boss
{
	public class BossMovementAssistant :  MovementAssistant.BaseMovementAssistant
	{
		private readonly IBossAnimatorController animatorController;
		private readonly IScenarioManager scenarioManager;

		public BossMovementAssistant(IBossAnimatorController baseBossAnimatorController, Injectro.Core.InjectroContext currentContext, Transform target, MovementAssistant.MovementAssistantSettings settings) : base(currentContext, target, settings)
		{
			animatorController = baseBossAnimatorController;
			// The scenario manager is fetched once from the context at construction.
			scenarioManager = currentContext.GetBean<IScenarioManager>();
		}

		protected override void OnUpdateMoveVector(Vector2 moveVector)
		{
			animatorController.UpdateMoveVector(moveVector);
			// Every move-vector update also forces the Move state.
			animatorController.SetAnimatorState(BossAnimationState.Move);
		}

		protected override void OnStartSlowDown()
		{
			// The scenario hears about the final route point when slowing down starts, before the
			// boss stops.
			scenarioManager.GetEventsProcessor().BossReachedFinalRoutePoint();
		}

		protected override void OnStopAtLastRoutePoint()
		{
			animatorController.SetAnimatorState(BossAnimationState.Idle);
			// Zeroing the move vector after Idle clears any leftover blend input.
			animatorController.UpdateMoveVector(Vector2.zero);
		}
	}
}
