/*
 * Tunable values read by BaseMovementAssistant: distance thresholds for advancing along a route,
 * lerp and turn rates, slowdown duration, speed sampling interval, height snapping tolerance, and
 * flags for rotation and height following.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.MovementAssistant
{
    [System.Serializable]
    public class MovementAssistantSettings
    {
        [Range(0, 1)]
        public float MoveSpeedMultipler = 1;

        public float MinDistanceForMove = 3;
        public float MinDistanceForMoveToLastRoutPoint = 2;
        public float MoveVectorLerpRateOnMoveState = 1.5f;
        public float CalculateSpeedDeltaTime = 0.5f;
        public float StopDelay = 0.25f;
        public float HighEquatingOffset = 0.25f;
        public float RotateSpeed = 1;
        public bool IsRotateTarget = true;
        public bool IsSetYCoordinate = true;
    }
}
