/*
 * Walks the player to the walk round's two waypoints with the move joystick. It checks how the
 * available area moves on, the on-screen marks, the wave that the last waypoint starts, how near
 * each waypoint counts as reached, and the walls and bounds that stop him. Walk aims at a point,
 * holds the stick up and runs frames until a given game reaction appears. It returns the player's
 * ground distance to the point at that moment.
 */
using System;
using System.Linq;
using Brarorix.Concept.Round.AvaliableArea;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.MovementAssistant;
using Brarorix.Concept.Round.Path;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.UIMark;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;

namespace Brarorix.Tests.Round
{
    public class WaypointTests : CombatTest
    {
        private static readonly Vector3[] Waypoints = RoundScene.Waypoints;

        [Test]
        public void Walking_by_the_stick_to_the_marked_waypoints_moves_the_area_on_and_the_last_one_brings_the_wave()
        {
            StartMission(round: RoundScene.WalkRound);
            IAvaliableAreaManager area = Bean<IAvaliableAreaManager>();
            Assert.That(Enemies(), Is.Empty, "the wave waits for the walk");
            // Before the first waypoint, the area's radius is the distance from the player's start
            // to it; after it, the radius is the distance between the two waypoints.
            Assert.That(area.GetAreaRadius(), Is.EqualTo(Vector3.Distance(RoundScene.PlayerStart, Waypoints[0])).Within(0.01f));
            Assert.That(area.IsInArea(Waypoints[0]), Is.True);
            AssertMarkedOnScreen(Waypoints[0]);

            Walk(Waypoints[0], () => area.GetAreaRadius() != Vector3.Distance(RoundScene.PlayerStart, Waypoints[0]));
            Assert.That(area.GetAreaRadius(), Is.EqualTo(Vector3.Distance(Waypoints[0], Waypoints[1])).Within(0.01f));
            Do("wait 1");
            AssertMarkedOnScreen(Waypoints[1]);

            // At the last waypoint the answer Walk waits for is the wave's appearance. The second
            // after it lets the stop and the removal of the marks take effect.
            Walk(Waypoints[1], () => Enemies().Length > 0);
            Do("wait 1");
            Assert.That(Bean<IPlayerManager>().GetMoveState(), Is.Not.EqualTo(MoveState.Move));
            Assert.That(Marks(), Is.Empty);
            Assert.That(Enemies(), Has.Length.EqualTo(2), "the next step, the wave, began");
        }

        [Test]
        public void An_inner_waypoint_is_passed_within_3_m_and_the_last_one_reached_within_2_m()
        {
            StartMission(round: RoundScene.WalkRound);
            IAvaliableAreaManager area = Bean<IAvaliableAreaManager>();
            float firstRadius = area.GetAreaRadius();

            // The distance is sampled before the frame that brought the answer and must lie just
            // inside each radius: 2.8 to 3 m for the inner waypoint and 1.8 to 2 m for the last.
            Assert.That(Walk(Waypoints[0], () => area.GetAreaRadius() != firstRadius), Is.InRange(2.8f, 3f));
            Assert.That(Walk(Waypoints[1], () => Bean<IPlayerManager>().GetMoveState() != MoveState.Move), Is.InRange(1.8f, 2f));
        }

        [Test]
        public void The_walls_stop_a_walk_into_them_and_the_bounds_keep_the_player_on_the_path_map()
        {
            StartMission(round: RoundScene.WalkRound);
            IPlayerManager player = Bean<IPlayerManager>();

            Do("click MoveJoystick.OnPointerDown 0,100");
            Do("wait 3");
            // Pushing up runs the player into a wall, which must hold his z between -0.1 and 0.
            // The stick is released and pushed again to check that the wall still holds.
            Assert.That(player.GetCurrentPlayerPosition().z, Is.InRange(-0.1f, 0f), "at the wall across the way");
            Do("click MoveJoystick.OnPointerUp");
            Do("wait 1");
            Do("click MoveJoystick.OnPointerDown 0,100");
            Do("wait 3");
            Assert.That(player.GetCurrentPlayerPosition().z, Is.InRange(-0.1f, 0f), "stopped by it, pushed again");
            // Eight seconds to the right must end at the location's bound, x 18.9 to 19, still
            // inside a path-map sector (GetSector is not -1).
            Do("click MoveJoystick.OnPointerDown 100,0");
            Do("wait 8");
            Do("click MoveJoystick.OnPointerUp");

            Assert.That(player.GetCurrentPlayerPosition().x, Is.InRange(18.9f, 19f), "at the location's bound");
            Assert.That(Bean<IPathManager>().GetSector(player.GetCurrentPlayerPosition()), Is.Not.EqualTo(-1), "on the map");
        }

        /// <summary>Turns to the point and holds the stick up until the game answers; the player's distance to the point
        /// at the start of the frame that answered.</summary>
        private static float Walk(Vector3 point, Func<bool> answered)
        {
            AimAt(point);
            Commands.Execute("click MoveJoystick.OnPointerDown 0,100");
            // Stays float.MaxValue if the answer is already true before the first frame.
            float distance = float.MaxValue;
            // The 500-frame cap stops a walk that never gets an answer, and the assert below then
            // fails it.
            for (int frame = 0; frame < 500 && !answered(); frame++)
            {
                distance = Distance(point);
                EngineLoop.Frame();
            }
            Commands.Execute("click MoveJoystick.OnPointerUp");
            Assert.That(answered(), Is.True, "the player got there");
            return distance;
        }

        private static float Distance(Vector3 point)
        {
            Vector3 position = Bean<IPlayerManager>().GetCurrentPlayerPosition();
            // The player's height is set to zero so that only the ground distance counts.
            return Vector3.Distance(new Vector3(position.x, 0f, position.z), point);
        }

        /// <summary>The waypoint's mark stands where the point (a metre up) is seen on the screen.</summary>
        private static void AssertMarkedOnScreen(Vector3 waypoint)
        {
            Vector2 seen = Bean<ICameraManager>().GetMainCamera().WorldToScreenPoint(waypoint + Vector3.up);
            // At least one mark must stand within 2 pixels of that screen point.
            Assert.That(Marks().Select(mark => ((Vector2)mark.position - seen).magnitude), Has.Some.LessThan(2f));
        }

        private static Transform[] Marks()
        {
            return UnityEngine.Object.FindObjectsOfType<SimpleMark>().Select(mark => mark.transform).ToArray();
        }
    }
}
