/*
 * Tests of the floating log lines and of the game status counts. Hits show their damage as lines
 * such as -70!, picked-up money shows as +N$, and the status manager counts kills, headshots and
 * money. LogLines reads the texts of every LogMessageObject on the view. The tests compare those
 * texts with the HP lost, the status counts and the camera's screen projection of a point.
 */
using System.Linq;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.GameStatus;
using Brarorix.Concept.Round.GameplayLog;
using Brarorix.Concept.Round.Pedestrians;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Tests.Round
{
    public class GameplayLogTests : CombatTest
    {
        private const float Power = 1.5f; // the pistol's power 15 over the round's 10

        [Test]
        public void Hits_log_their_damage_pick_ups_their_money_and_the_game_status_counts_the_kill_the_headshot_and_the_money()
        {
            StartMission();
            Bean<IPlayerManager>().SetInvincible(true);
            Bean<IShootManager>().SetAutoAttackState(false);
            Do("wait 8");
            // The mob nearest the camera is the one aimed at.
            SwarmHittable enemy = Enemies().OrderBy(mob => Vector3.Distance(mob.transform.position, Camera().position)).First();

            // Aims 0.1 above the head's position and fires one shot, whose single log line is then
            // parsed.
            AimAt(Head(enemy).position + Vector3.up * 0.1f);
            Fire();
            // The only line is this shot's damage; TrimStart removes the minus sign, so -10 gives
            // 10.
            int logged = int.Parse(LogLines().Single().TrimStart('-'));
            // The range allows the logged number to be the damage rounded down: with 10 logged,
            // the HP loss must be from 15 up to, but not including, 16.5.
            Assert.That(100f - HP(enemy), Is.InRange(logged * Power, (logged + 1) * Power), "the log shows the weapon's damage before the round's power");
            // Keeps shooting the head, at most 10 times, until the head's collider is turned off.
            for (int shot = 0; shot < 10 && enemy.HittableCollider.enabled; shot++)
                ShootHead(enemy);
            // Waits up to 100 frames for the money to be picked up and its + line to appear.
            for (int frame = 0; frame < 100 && !LogLines().Any(line => line.StartsWith("+")); frame++)
                EngineLoop.Frame();
            string[] lines = LogLines();

            // A line of the form +N$, for example +7$.
            Assert.That(lines, Has.Some.Match(@"^\+\d+\$$"), "the money picked up");
            IGameStatusManager status = Bean<IGameStatusManager>();
            Assert.That(new[] { status.GetKillCount(), status.GetHeadshotCount() }, Is.EqualTo(new[] { 1, 1 }));
            // The status money must equal the N of that line: +7$ trimmed of + and $ gives 7.
            Assert.That(status.GetCollectedMoneyCount(), Is.EqualTo(int.Parse(lines.Single(line => line.StartsWith("+")).Trim('+', '$'))));
        }

        [Test]
        public void A_log_line_stands_where_its_point_is_seen_on_the_screen_and_leaves_after_its_animation()
        {
            StartMission();
            // A point 1 to the side, 1 up and 4 ahead of the player's start.
            Vector3 point = RoundScene.PlayerStart + new Vector3(1f, 1f, 4f);

            Bean<IGameplayLogManager>().ShowLogMassage(GameplayLogType.BigDamageLog, 70, point);

            Text line = Object.FindObjectsOfType<LogMessageObject>().Single().GetComponent<Text>();
            // BigDamageLog shows the damage with a minus sign and an exclamation mark.
            Assert.That(line.text, Is.EqualTo("-70!"));
            Vector3 seen = Bean<ICameraManager>().GetMainCamera().WorldToScreenPoint(point);
            // The line sits at the point's screen position, with z set to 0.
            Assert.That(line.transform.position, Is.EqualTo(new Vector3(seen.x, seen.y, 0f)));
            // The line is still shown at 1.9 s and gone at 2.1 s, so its animation ends in
            // between.
            EngineLoop.Run(1.9f);
            Assert.That(LogLines(), Is.EqualTo(new[] { "-70!" }));
            EngineLoop.Run(0.2f);
            Assert.That(LogLines(), Is.Empty);
        }

        [Test]
        public void Any_kill_counts_but_a_headshot_only_for_a_robots_kill_by_the_head()
        {
            StartMission(round: RoundScene.WalkRound);
            Bean<IPlayerManager>().SetInvincible(true);
            IGameStatusManager status = Bean<IGameStatusManager>();
            ISwarmManager swarm = Bean<ISwarmManager>();
            // Spawns two BaseEnemy robots at the enemy spawn for the kills below.
            swarm.SpawnEnemy("BaseEnemy", RoundScene.EnemySpawn, Quaternion.identity, 2);
            SwarmHittable[] enemies = Enemies();
            // Waits up to 1000 frames for a pedestrian to come out.
            for (int frame = 0; frame < 1000 && Object.FindObjectOfType<PedestrianHittable>() == null; frame++)
                EngineLoop.Frame();

            PedestrianHittable pedestrian = Object.FindObjectsOfType<PedestrianHittable>().Single(hittable => hittable.HittableType == HittableType.Head);
            // A hit of 30 on the pedestrian's head counts one kill and no headshot.
            Bean<IPedestrianManager>().TransmitHit(pedestrian, 30f, pedestrian.transform.position);
            Assert.That(new[] { status.GetKillCount(), status.GetHeadshotCount() }, Is.EqualTo(new[] { 1, 0 }), "a pedestrian by the head");
            // A hit of 100 on the first robot's head hittable must count as both a kill and a
            // headshot.
            swarm.TransmitHit(Head(enemies[0]).GetComponent<SwarmHittable>(), 100f, Head(enemies[0]).position);
            Do("wait 1");
            Assert.That(new[] { status.GetKillCount(), status.GetHeadshotCount() }, Is.EqualTo(new[] { 2, 1 }), "a robot by the head");
            // The second robot is hit on its body hittable, so only the kill count rises.
            swarm.TransmitHit(enemies[1], 100f, enemies[1].transform.position);
            Do("wait 1");
            Assert.That(new[] { status.GetKillCount(), status.GetHeadshotCount() }, Is.EqualTo(new[] { 3, 1 }), "a robot by the body");
        }

        /// <summary>The texts of the log lines on the game view.</summary>
        private static string[] LogLines()
        {
            return Object.FindObjectsOfType<LogMessageObject>().Select(line => line.GetComponent<Text>().text).ToArray();
        }
    }
}
