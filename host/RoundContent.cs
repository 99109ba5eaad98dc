using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global.Tutorial;
using Brarorix.Concept.Round.Boss;
using Brarorix.Concept.Round.Environment;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.Input;
using Brarorix.Concept.Round.Input.AdditionalComponents;
using Brarorix.Concept.Round.MovementAssistant;
using Brarorix.Concept.Round.Pedestrians;
using Brarorix.Concept.Round.Player.PlayerControllSimulator;
using Brarorix.Concept.Round.Scenario.Tasks;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Concept.Round.UIMark;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Host
{
    /// <summary>
    /// What the rounds hold beside the plain wave: the walk to the waypoints before the wave (RoundMainT1_2) with the
    /// pedestrians of its street, the boss (RoundMainT1_Boss), the location's crate and explosive barrel, the move
    /// stick and waypoint marks of the game view, and the autoplay component (PlayerControllSimulator).
    /// </summary>
    public static partial class RoundScene
    {
        public const string WalkRound = "RoundMainT1_2";
        public const string BossRound = "RoundMainT1_Boss";

        public static readonly Vector3[] Waypoints = { new Vector3(-5f, 0f, -4f), new Vector3(-5f, 0f, 3f) };
        public static readonly Vector3 BossSpawn = new Vector3(8f, 0f, 10f);
        public static readonly Vector3[] BossRoute = { new Vector3(8f, 0f, -4f), new Vector3(1f, 0f, -6f) };
        public static readonly Vector3 Crate = new Vector3(-3f, 0.5f, -7.5f);
        public static readonly Vector3 Barrel = new Vector3(3f, 0.5f, -7.5f);
        public static readonly Vector3[] PedestrianRoute =
            { new Vector3(-12f, 0f, -10f), new Vector3(-11f, 0f, 6f), new Vector3(-7f, 0f, 5f), new Vector3(-8f, 0f, -9f) };

        private static void RegisterContentPrefabs()
        {
            Resources.RegisterPrefab("Round/Mobs/HumanoidRobot", () => Mob<PedestrianHittable>("HumanoidRobot"));
            Resources.RegisterPrefab("Round/UI/WaypointMark", WaypointMark);
        }

        private static void BuildContent(string round, List<Component> managers, List<Component> views)
        {
            // The move stick: up walks where the camera looks, right to its right (the player's HorizontalMove is his
            // forward axis).
            InputJoyStick stick = new GameObject("MoveJoystick", typeof(RectTransform), typeof(InputJoyStick)).GetComponent<InputJoyStick>();
            stick.transform.SetParent(views.OfType<GameView>().Single().transform, false);
            stick.Sensitivity = 1f;
            stick.Horizontal = InputType.VerticalMove;
            stick.Verticle = InputType.HorizontalMove;
            SceneBuilder.Fill(stick);
            // The tutorial's agent of the move: the stick held a second each way.
            SceneBuilder.Set(SceneBuilder.Agent<InputTutorialAgent>(stick, "Game/Move"), "trackedInputs", new[] { InputType.VerticalMove, InputType.HorizontalMove });

            PedestrianManager pedestrians = managers.OfType<PedestrianManager>().Single();
            SceneBuilder.Set(pedestrians, "damagedEffectType", "Damaged/Robot/Sparks");
            SceneBuilder.Set(pedestrians, "deathEffectType", "Death/Robot/Explosion");
            SceneBuilder.Set(pedestrians, "deathByHeadshotEffectType", "Death/Robot/Head explosion");
            SceneBuilder.Set(pedestrians, "changeStateDelay", new Vector2(3f, 8f));
            SceneBuilder.Fill(new GameObject("PlayerControllSimulator", typeof(PlayerControllSimulator)).GetComponent<PlayerControllSimulator>());
            if (round != WalkRound)
                return;

            // The street of the walk has its pedestrians; the area finds its centre from its route on Awake.
            GameObject area = new GameObject("PedestriansArea");
            area.SetActive(false);
            PedestriansArea pedestrianArea = area.AddComponent<PedestriansArea>();
            SceneBuilder.Set(pedestrianArea, "pedestrianNames", new[] { new PedestrianName { Pedestrian = "HumanoidRobot" } });
            SceneBuilder.Set(pedestrianArea, "pedestrianMaxCount", 2);
            SceneBuilder.Set(pedestrianArea, "routPoints", PedestrianRoute.Select(point => Point("PedestrianRoutePoint", point)).ToArray());
            area.SetActive(true);
        }

        /// <summary>The walk: the player goes by the waypoints, the last one ends the step.</summary>
        private static void WalkStep(GameObject scenario)
        {
            Step(scenario, "Walk", typeof(MovePlayerActionTask), typeof(PlayerMovingWaitTask))
                .GetComponent<MovePlayerActionTask>().Route = Waypoints.Select(point => Point("Waypoint", point)).ToArray();
        }

        /// <summary>The boss comes round the wall to the player, strikes twice, then fights on; his death, whenever it
        /// comes, wins.</summary>
        private static void BossSteps(GameObject scenario)
        {
            scenario.AddComponent<BossDieWaitTask>();
            GameObject comes = Step(scenario, "BossComes", typeof(SpawnBossActionTask), typeof(MoveBossActionTask), typeof(BossMovingWaitTask));
            SpawnBossActionTask spawn = comes.GetComponent<SpawnBossActionTask>();
            spawn.Boss = Boss();
            Transform spawnPoint = Point("BossSpawn", BossSpawn);
            spawnPoint.rotation = Quaternion.LookRotation(Vector3.back);
            SceneBuilder.Set(spawn, "spawnPoint", spawnPoint);
            SceneBuilder.Set(comes.GetComponent<MoveBossActionTask>(), "route", BossRoute.Select(point => Point("BossRoutePoint", point)).ToArray());

            BossDoActionByIDActionTask strikes = Step(scenario, "BossStrikes", typeof(BossDoActionByIDActionTask), typeof(BossActionFinishWaitTask))
                .GetComponent<BossDoActionByIDActionTask>();
            strikes.BossAcctionID = (int)SimpleBossActionTypes.MeleeAttak;
            strikes.Count = 2;
            Step(scenario, "BossFights", typeof(BossDoActionByIDActionTask), typeof(BossDieWaitTask))
                .GetComponent<BossDoActionByIDActionTask>().BossAcctionID = (int)SimpleBossActionTypes.MeleeAttak;
        }

        private static GameObject Step(GameObject scenario, string name, params System.Type[] tasks)
        {
            GameObject step = new GameObject(name, tasks);
            step.transform.SetParent(scenario.transform, false);
            return step;
        }

        private static Transform Point(string name, Vector3 position)
        {
            Transform point = new GameObject(name).transform;
            point.position = position;
            return point;
        }

        /// <summary>The boss: a model with a hittable body and head that walks by its root motion, his melee strikes,
        /// hit reactions, the damage that stuns him and his HP.</summary>
        private static SimpleBoss Boss()
        {
            GameObject model = Mob<BossHittable>("BossModel");
            model.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(new[] { "Base Layer" },
                Clip("Idle", 1f), Clip("Action", 1f), Clip("Hit", 0.5f)).RootMotion("MoveSpeed", new Vector3(0f, 0f, 3f));

            SimpleBoss boss = GameObject.CreatePrefab("SimpleBoss", typeof(SimpleBoss)).GetComponent<SimpleBoss>();
            SceneBuilder.Set(boss, "BossPrefab", model);
            SceneBuilder.Set(boss, "bossName", "首领");
            SceneBuilder.Set(boss, "maxHP", 200f);
            SceneBuilder.Set(boss, "stunDamageThreashold", 60f);
            SceneBuilder.Set(boss, "summoningAnimationClip", Clip("Summon", 2f));
            SceneBuilder.Set(boss, "movementAssistantSettings", new MovementAssistantSettings());
            SceneBuilder.Set(boss, "meleeAttakStuff", new MeleeAttakStuff
            {
                MeleeAttakAnimationClips = new[] { new MeleeAttakStuff.MeleeAttakAnimationStuff { Name = "Punch", MeleeAttakAnimationClip = Clip("Punch", 1.2f) } },
                HitSoundEffect = "Hit/MeeleHit",
                HitVisualEffect = "Hit/Sparks",
                MeleeAttakDelayRange = new Vector2(1.5f, 2.5f),
                MeleeAttakDamageRange = new Vector2(5f, 10f),
                MeleeAttakDistance = 4f
            });
            SceneBuilder.Set(boss, "hitStuff", new HitStuff
            {
                HitAnimations = new[]
                {
                    new HitStuff.AnimationStuff { Name = "HitBody", AnimationClip = Clip("HitBody", 0.6f), HittableType = HittableType.Body },
                    new HitStuff.AnimationStuff { Name = "HitHead", AnimationClip = Clip("HitHead", 0.6f), HittableType = HittableType.Head }
                }
            });
            return boss;
        }

        /// <summary>The location's content: a crate and an explosive barrel beside the player.</summary>
        private static void BuildLocationContent()
        {
            BreakingEnvironmentObject crate = Box("Crate", Crate, Vector3.one).gameObject.AddComponent<BreakingEnvironmentObject>();
            crate.MaxHP = 20f;
            crate.DestroySoundType = "Hit/MeeleHit";
            crate.DestroyVisualEffect = "Explosion/Dust";
            DetonateEnvironmentObject barrel = Box("Barrel", Barrel, Vector3.one).gameObject.AddComponent<DetonateEnvironmentObject>();
            barrel.MaxHP = 10f;
            barrel.DestroySoundType = "Item/Grenade";
            barrel.DestroyVisualEffect = "Explosion/Impulse";
            barrel.ExplosionRadius = 5f;
            barrel.ExplosionDamage = 100f;
            foreach (BreakingEnvironmentObject environmentObject in new[] { crate, barrel })
            {
                environmentObject.HitSoundType = "Hit/BulletHit";
                environmentObject.HitVisualEffect = "Hit/Sparks";
            }
            new GameObject("LocationContent", typeof(LocationContent)).GetComponent<LocationContent>().EnvironmentObjects = new BaseEnvironmentObject[] { crate, barrel };
        }

        /// <summary>The waypoint's mark on the game view.</summary>
        private static GameObject WaypointMark()
        {
            SimpleMark mark = UIPrefab<SimpleMark>("WaypointMark", typeof(Animator), typeof(Image));
            SceneBuilder.Set(mark, "animator", mark.GetComponent<Animator>());
            SceneBuilder.Set(mark, "image", mark.GetComponent<Image>());
            return mark.gameObject;
        }
    }
}
