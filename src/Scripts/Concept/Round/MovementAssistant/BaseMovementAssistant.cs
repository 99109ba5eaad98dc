/*
 * Steers a Transform along a route of Transform points with a small state machine, driven by
 * calling MovementOnRouteUpdate once per frame because every step uses Time.deltaTime. SetRoute
 * starts at the first point in Move. Move steers toward the current point and advances once the
 * target is close enough; after the last point it switches to SlowDown. SlowDown eases the move
 * vector to zero and turns the target to LookAtDirection, then drops the route and goes Idle.
 * Results leave only through virtual hooks, above all OnUpdateMoveVector, which receives the
 * scaled move vector.
 */
using Brarorix.Concept.Round.Path;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.MovementAssistant
{
    public class BaseMovementAssistant
    {
        protected IPathManager PathManager;
        protected Transform Target;

        protected Transform[] CurrentRoute;
        protected Vector3 LastPositionOnRout;
        protected Vector2 CurrentmoveVector;

        protected Vector3 LookAtDirection;

        protected Vector3 LastLookAtDirection;
        protected Vector3 LastMoveVector;

        protected float LastSpeedCalculateTime;
        protected float LastCalculatedSpeed;

        protected float StopTimer;
        protected int CurrentRoutePointIndex;

        private MoveState state;

        /// <summary>
        /// The hook runs before the field is written, so inside MoveStateChanged the State property
        /// still returns the old state. Assigning the current value again calls no hook.
        /// </summary>
        protected MoveState State
        {
            get { return state; }
            set
            {
                if (state != value)
                {
                    MoveStateChanged(state, value);
                }

                state = value;
            }
        }

        private MovementAssistantSettings settings = new MovementAssistantSettings();

        public BaseMovementAssistant(InjectroContext currentContext, Transform target, MovementAssistantSettings assistantSettings)
        {
            PathManager = currentContext.GetBean<IPathManager>();
            Target = target;
            SetSettings(assistantSettings);
        }

        public void SetLookAtDirection(Vector3 direction)
        {
            direction.y = 0;

            LookAtDirection = direction;
        }

        public MoveState GetMoveState()
        {
            return State;
        }

        public virtual void SetRoute(Transform[] newRoute)
        {
            CurrentRoute = newRoute;
            CurrentRoutePointIndex = 0;
            State = MoveState.Move;
        }

        public bool IsMoving()
        {
            // The route is cleared only when slowing down finishes, so this stays true through the
            // SlowDown state.
            return CurrentRoute != null;
        }

        public virtual void MovementOnRouteUpdate()
        {
            switch (State)
            {
                case MoveState.Move:

                    Move();

                    break;

                case MoveState.SlowDown:

                    StopAtLastRoutePoint();

                    break;
            }
        }

        protected void Move()
        {
            if (CurrentRoute == null)
            {
                return;
            }

            if (CurrentRoutePointIndex >= CurrentRoute.Length)
            {
                State = MoveState.SlowDown;
                StopTimer = 0;
                OnStartSlowDown();

                return;
            }

            var currentRoutePoint = CurrentRoute[CurrentRoutePointIndex];

            var targetDistanceFromCurrentRoutePoint = Vector3.Distance(Target.transform.position, currentRoutePoint.position);

            // The last point has its own threshold: with the defaults, the target must come within
            // 3 units of an intermediate point but within 2 of the final one. The distance is
            // taken before this step's steering.
            var minDistance = CurrentRoutePointIndex < CurrentRoute.Length - 1
                ? settings.MinDistanceForMove
                : settings.MinDistanceForMoveToLastRoutPoint;

            MoveToRoutePoint(currentRoutePoint);

            // StopAtLastRoutePoint starts its easing from these snapshots, so they are refreshed
            // on every Move step.
            LastLookAtDirection = Target.forward;

            LastMoveVector = CurrentmoveVector;

            if (targetDistanceFromCurrentRoutePoint < minDistance)
            {
                CurrentRoutePointIndex++;

                RoutePointChanged();
            }
        }

        protected void StopAtLastRoutePoint()
        {
            if (StopTimer <= settings.StopDelay)
            {
                // With the default StopDelay of 0.25, a StopTimer of 0.1 gives 0.4, leaving 60
                // percent of the last move vector. The timer is advanced after use, so the first
                // SlowDown step uses 0.
                var lerpRate = StopTimer / settings.StopDelay;

                CurrentmoveVector = Vector2.Lerp(LastMoveVector, Vector2.zero, lerpRate);

                Target.forward = Vector3.Lerp(LastLookAtDirection, LookAtDirection,
                    lerpRate);

                OnUpdateMoveVector(CurrentmoveVector * settings.MoveSpeedMultipler);
            }
            else
            {
                OnStopAtLastRoutePoint();

                CurrentRoute = null;

                State = MoveState.Idle;
            }

            StopTimer += Time.deltaTime;
        }

        protected virtual void OnUpdateMoveVector(Vector2 moveVector)
        {
        }

        protected virtual void OnStartSlowDown()
        {
        }

        protected virtual void OnStopAtLastRoutePoint()
        {
        }

        protected virtual void RoutePointChanged()
        {
        }

        protected void SetSettings(MovementAssistantSettings movementAssistantSettings)
        {
            if (movementAssistantSettings == null)
            {
                return;
            }
            
            settings = movementAssistantSettings;
        }

        protected virtual void MoveStateChanged(MoveState from, MoveState to)
        {
        }

        protected void UpdatePosition()
        {
            if (!PathManager.DirectionsMapInited())
            {
                return;
            }

            var position = Target.transform.position;

            var realHeight = PathManager.GetHeight(position);

            var speed = GetSpeed(position);

            // A gap larger than HighEquatingOffset is closed gradually, at a rate scaled by the
            // measured speed; a smaller gap is snapped. With the default 0.25, a target at y 1
            // above ground at 2 is lerped, while one at 1.9 is snapped.
            var height = Mathf.Abs(realHeight - position.y) > settings.HighEquatingOffset
                ? Mathf.Lerp(position.y,
                    PathManager.GetHeight(position), Time.deltaTime * speed)
                : PathManager.GetHeight(position);

            position.y = height;

            Target.transform.position = position;
        }

        private void MoveToRoutePoint(Transform currentRoutePoint)
        {
            var directionToTargetPoint = currentRoutePoint.position - Target.transform.position;

            var direction = directionToTargetPoint.normalized;

            // Unsigned angle in the horizontal plane between the heading and the direction to the
            // point, from 0 to 180 degrees.
            var angle = Vector2.Angle(new Vector2(direction.x, direction.z).normalized,
                new Vector2(Target.forward.x, Target.forward.z).normalized);

            direction = Target.transform.InverseTransformDirection(direction);

            float moveVectorX;

            // The forward component falls from 1 when facing the point to 0.5 when facing away; at
            // 90 degrees it is 0.75. The sideways component is the local x of the direction,
            // positive to the right.
            var moveVectorZ = 1 - angle / 360;

            moveVectorX = direction.x;

            if (settings.IsSetYCoordinate)
            {
                UpdatePosition();
            }

            if (settings.IsRotateTarget)
            {
                // The sign of the local x picks the turning side. Turning scales with the
                // remaining angle, so it slows as the target lines up.
                Target.Rotate(Vector3.up,
                    angle * Time.deltaTime * (direction.x > 0 ? 1 : -1) * settings.RotateSpeed);
            }

            CurrentmoveVector = Vector2.Lerp(CurrentmoveVector, new Vector2(moveVectorZ, moveVectorX),
                Time.deltaTime * settings.MoveVectorLerpRateOnMoveState);

            OnUpdateMoveVector(CurrentmoveVector * settings.MoveSpeedMultipler);
        }


        private float GetSpeed(Vector3 position)
        {
            if (Time.time - LastSpeedCalculateTime < settings.CalculateSpeedDeltaTime)
            {
                return LastCalculatedSpeed;
            }

            // Speed is recomputed only after CalculateSpeedDeltaTime has passed. Moving 3 units
            // over 0.5 seconds gives 6, and that value is returned until the next sample.
            var speed = Vector3.Distance(LastPositionOnRout, position) / (Time.time - LastSpeedCalculateTime);

            LastPositionOnRout = position;

            LastSpeedCalculateTime = Time.time;

            LastCalculatedSpeed = speed;

            return speed;
        }
    }
}
