/*
 * Tests of the walk round's pedestrians. They come out at a point of their route, walk round its
 * points in one direction, and can be shot down for a kill. The tests wait for one to appear,
 * follow its body on the ground plane with Flat and DistanceToSegment, and shoot with CombatTest's
 * AimAt and Fire.
 */
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Round.GameStatus;
using Brarorix.Concept.Round.Pedestrians;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;

namespace Brarorix.Tests.Round
{
    public class PedestrianTests : CombatTest
    {
        /// <summary>
        /// The route's points in order; the segment from the last point leads back to the first.
        /// </summary>
        private static readonly Vector3[] Route = RoundScene.PedestrianRoute;

        [Test]
        public void Pedestrians_come_out_on_their_route_walk_it_and_one_shot_down_counts_as_a_kill()
        {
            StartMission(round: RoundScene.WalkRound);
            WaitForPedestrian();
            PedestrianHittable pedestrian = Pedestrians().First();
            // He comes out within 1 of one of the route points.
            Assert.That(Route.Min(point => Flat(pedestrian.transform.position - point).magnitude), Is.LessThan(1f), "out at a route point");
            Vector3 start = pedestrian.transform.position;
            // he stands or walks for 3 to 8 s at a time, at his own choice
            for (int second = 0; second < 60 && Flat(pedestrian.transform.position - start).magnitude <= 2f; second++)
                EngineLoop.Run(1f);
            // He must have moved more than 2 from where he came out, within 60 s.
            Assert.That(Flat(pedestrian.transform.position - start).magnitude, Is.GreaterThan(2f));

            IGameStatusManager status = Bean<IGameStatusManager>();
            // Up to 20 aimed shots, 0.3 s apart, until the kill is counted.
            for (int shot = 0; shot < 20 && status.GetKillCount() == 0; shot++)
            {
                AimAt(pedestrian.transform.position);
                Fire();
                EngineLoop.Run(0.3f);
            }

            Assert.That(status.GetKillCount(), Is.EqualTo(1));
            Assert.That(pedestrian.HittableCollider.enabled, Is.False, "no more to shoot at");
        }

        [Test]
        public void A_pedestrian_keeps_to_his_route_going_round_its_points_one_way()
        {
            StartMission(round: RoundScene.WalkRound);
            WaitForPedestrian();
            Transform pedestrian = Pedestrians().First().transform;

            List<int> reached = new List<int>();
            // Runs 60 s of game time, frame by frame.
            for (float time = 0f; time < 60f; time += EngineLoop.FrameTime)
            {
                EngineLoop.Frame();
                Vector3 position = pedestrian.position;
                // On every frame he is within 3 of some segment between consecutive route points,
                // including the one from the last back to the first.
                Assert.That(Enumerable.Range(0, Route.Length).Min(i => DistanceToSegment(position, Route[i], Route[(i + 1) % Route.Length])),
                    Is.LessThan(3f), "on his way round");
                // Records the route point he stands within 1 of once per arrival; the same point
                // repeated in a row is skipped.
                int point = System.Array.FindIndex(Route, routePoint => Flat(position - routePoint).magnitude < 1f);
                if (point >= 0 && (reached.Count == 0 || reached.Last() != point))
                    reached.Add(point);
            }

            Assert.That(reached.Count, Is.GreaterThanOrEqualTo(3));
            // The step between the first two points reached, taken modulo the route length: with 5
            // points, going from 4 to 0 gives (0 - 4 + 5) % 5 = 1.
            int step = (reached[1] - reached[0] + Route.Length) % Route.Length;
            // A step of 1 goes forward round the route, and length - 1 goes backward.
            Assert.That(step, Is.EqualTo(1).Or.EqualTo(Route.Length - 1), "to a neighbouring point");
            for (int i = 1; i < reached.Count; i++)
                Assert.That((reached[i] - reached[i - 1] + Route.Length) % Route.Length, Is.EqualTo(step), "always the same way");
        }

        private static void WaitForPedestrian()
        {
            // Waits up to 1000 frames before failing.
            for (int frame = 0; frame < 1000 && Pedestrians().Length == 0; frame++)
                EngineLoop.Frame();
            Assert.That(Pedestrians(), Is.Not.Empty);
        }

        /// <summary>The living pedestrians' bodies.</summary>
        private static PedestrianHittable[] Pedestrians()
        {
            // Keeps only Body hittables, so a pedestrian that also has a head hittable counts
            // once.
            return Object.FindObjectsOfType<PedestrianHittable>().Where(hittable => hittable.HittableType == HittableType.Body).ToArray();
        }

        private static float DistanceToSegment(Vector3 position, Vector3 from, Vector3 to)
        {
            // Projects the position onto the segment on the ground plane, with along clamped to
            // 0..1, so beyond an end the distance is to that end. Example: from (0,0,0) to (4,0,0)
            // with position (6,0,3), along is 24 / 16 = 1.5, clamped to 1, and the distance is
            // about 3.6.
            Vector3 segment = Flat(to - from);
            float along = Mathf.Clamp01(Vector3.Dot(Flat(position - from), segment) / segment.sqrMagnitude);
            return Flat(position - from - segment * along).magnitude;
        }

        private static Vector3 Flat(Vector3 vector)
        {
            return new Vector3(vector.x, 0f, vector.z);
        }
    }
}
