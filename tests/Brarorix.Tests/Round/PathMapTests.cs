/*
 * Tests of the direction map loaded for the round's location: its grid size, which sectors are
 * walkable, and the direction each sector gives after RebuildMapForTarget. SetUp loads the map and
 * rebuilds it for the player's start before each test, so the directions lead there.
 */
using Brarorix.Concept.Round.Path;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;

namespace Brarorix.Tests.Round
{
    public class PathMapTests : TestPlayer
    {
        private DirectionsMap map;

        [SetUp]
        public void LoadTheLocationsMap()
        {
            map = Root<PathManager>().LoadMap(RoundScene.Location);
            map.RebuildMapForTarget(RoundScene.PlayerStart);
        }

        [Test]
        public void The_locations_map_covers_its_ground_with_the_walls_sectors_unwalkable()
        {
            // The map is 20 by 20 sectors; a point 25 along x lies off it and gets the id -1.
            Assert.That(map.Size(), Is.EqualTo(new Vector2Int(20, 20)));
            Assert.That(map.GetSectorWalkable(map.GetSectorId(new Vector3(0f, 0f, 1f))), Is.False);
            Assert.That(map.GetSectorWalkable(map.GetSectorId(RoundScene.EnemySpawn)), Is.True);
            Assert.That(map.GetSectorId(new Vector3(25f, 0f, 0f)), Is.EqualTo(-1), "off the map");
        }

        [Test]
        public void Rebuilt_for_a_target_the_sectors_lead_to_it_and_around_the_wall()
        {
            Vector3 openField = new Vector3(-12f, 0f, 12f);
            // From the open field, the direction must stay within about 45 degrees of the straight
            // line to the player.
            Assert.That(Vector3.Dot(map.GetSectorDirection(openField), (RoundScene.PlayerStart - openField).normalized), Is.GreaterThan(0.7f));
            Assert.That(map.GetSectorDirection(new Vector3(-1f, 0f, -4f)).z, Is.LessThan(-0.7f), "straight on below the wall");

            // x 1 is 3 from the wall's end at 4 and 5 from its end at -4, so the way leads along
            // +x.
            Vector3 aboveTheWall = map.GetSectorDirection(new Vector3(1f, 0f, 3f));
            Assert.That(aboveTheWall.z, Is.GreaterThanOrEqualTo(0f), "not into the wall");
            Assert.That(aboveTheWall.x, Is.GreaterThan(0.7f), "along it to its nearer end");
        }
    }
}
