/*
 * Lists the movement states: idle, move, slow down and shoot.
 */
using UnityEngine;

using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.MovementAssistant
{
	public enum MoveState
	{
		Idle,
		Move,
		SlowDown,
		Shoot
	}
}
