using System.Globalization;
using System.Linq;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Host;
using UnityEngine;

namespace Brarorix.Tests.Round
{
    /// <summary>A round played with the game view's touch pad and buttons, frame by frame where aim needs it.</summary>
    public abstract class CombatTest : RoundTest
    {
        /// <summary>
        /// The pad turns the look by drag distance over screen width times this; AimAt divides by
        /// it to get pixels back from an angle.
        /// </summary>
        private const float PadSensitivity = 2f; // the touch pad's, in RoundScene
        private const float ScreenSide = 1280f;
        private const float CameraDistance = 3f; // the third person camera's, in RoundScene

        /// <summary>A drag on the touch pad by (dx, dy) pixels, seen over two frames.</summary>
        protected static void Drag(float dx, float dy)
        {
            // The drag starts at a fixed point and ends (dx, dy) from it; only the offset matters.
            Commands.Execute("click TouchPad.OnDrag 640,360");
            Commands.Execute("click TouchPad.OnDrag " + (640f + dx).ToString(CultureInfo.InvariantCulture) + ","
                + (360f + dy).ToString(CultureInfo.InvariantCulture));
            // The pad applies the drag on this frame, before the drag ends and the next frame
            // settles the look.
            EngineLoop.Frame();
            Commands.Execute("click TouchPad.OnEndDrag");
            EngineLoop.Frame();
        }

        /// <summary>Drags the crosshair onto a point, as the player does: a drag, a look, a smaller drag. The camera
        /// turns about a pivot before it, which the drag allows for.</summary>
        protected static void AimAt(Vector3 point)
        {
            // At most ten corrections, stopping within 0.1 degree. Each drag moves the camera as
            // well as turning it, so the error shrinks over several passes instead of vanishing in
            // one.
            for (int i = 0; i < 10 && Vector3.Angle(Camera().forward, point - Camera().position) > 0.1f; i++)
            {
                Vector3 to = point - Camera().position;
                Vector3 forward = Camera().forward;
                float pivotDistance = Vector3.Distance(Camera().position + forward * CameraDistance, point);
                // Pixels per radian. The camera turns about a pivot CameraDistance ahead of it, so
                // the angle seen from the camera is the pivot's turn scaled by pivotDistance /
                // (pivotDistance + CameraDistance). With pivotDistance 7: 10 / 7 / 2 * 1280 is
                // about 914 px, so a 10 degree error gives a drag of about 160 px.
                float gain = (pivotDistance + CameraDistance) / pivotDistance / PadSensitivity * ScreenSide;
                // DeltaAngle wraps the yaw error into -180..180 so the drag takes the shorter way
                // round; pitch stays within -90..90 and needs no wrap.
                Drag(Mathf.DeltaAngle(Yaw(forward), Yaw(to)) * Mathf.Deg2Rad * gain, (Pitch(to) - Pitch(forward)) * Mathf.Deg2Rad * gain);
            }
        }

        /// <summary>The walk round's walk by the move stick: to the first waypoint, then to the second.</summary>
        protected static void WalkTheStreet()
        {
            Do("click MoveJoystick.OnPointerDown -78,62");
            Do("wait 0.5");
            Do("click MoveJoystick.OnPointerUp");
            Do("click MoveJoystick.OnPointerDown 0,100");
            Do("wait 0.5");
            Do("click MoveJoystick.OnPointerUp");
        }

        /// <summary>One tap on the fire button: one shot.</summary>
        protected static void Fire()
        {
            Commands.Execute("click FireButton.OnPointerDown");
            Commands.Execute("click FireButton.OnPointerUp");
        }

        /// <summary>Aims at the top of the mob's head and fires once; the weapon then steadies for a second.</summary>
        protected static void ShootHead(SwarmHittable enemy)
        {
            AimAt(Head(enemy).position + Vector3.up * 0.1f);
            Fire();
            EngineLoop.Run(1f);
        }

        protected static Transform Head(SwarmHittable enemy)
        {
            // Single throws unless exactly one head hittable carries this EnemyID.
            return Object.FindObjectsOfType<SwarmHittable>()
                .Single(hittable => hittable.EnemyID == enemy.EnemyID && hittable.HittableType == HittableType.Head).transform;
        }

        /// <summary>The mob's HP; 0 once it is gone.</summary>
        protected static float HP(SwarmHittable enemy)
        {
            return Bean<ISwarmManager>().GetEnemyContainerInfoByID(enemy.EnemyID).CurrentHP;
        }

        protected static Transform Camera()
        {
            return Bean<ICameraManager>().GetMainCamera().transform;
        }

        protected static float Yaw(Vector3 direction)
        {
            // Degrees from +z towards +x: (1, 0, 0) gives 90 and (0, 0, -1) gives 180.
            return Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
        }

        private static float Pitch(Vector3 direction)
        {
            // Elevation above the horizontal plane, from -90 to 90.
            return Mathf.Atan2(direction.y, new Vector2(direction.x, direction.z).magnitude) * Mathf.Rad2Deg;
        }
    }
}
