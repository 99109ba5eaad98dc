using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global.Tutorial;
using Brarorix.Concept.Round.AvaliableArea;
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
using UnityEngine.Playables;
using UnityEngine.UI;

namespace Brarorix.Host
{
    /// <summary>
    /// What the rounds hold beside the plain wave: the walk to the waypoints before the wave (RoundMainT1_2) with the
    /// pedestrians of its street and the gate that opens for the wave, the boss (RoundMainT1_Boss) with his entrance's
    /// camera modes and timelines, the location's crate and explosive barrel, the move stick and waypoint marks of the
    /// game view, and the autoplay component (PlayerControllSimulator).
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
        public static readonly Vector3 Gate = new Vector3(-5f, 1f, 6f);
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

        /// <summary>The walk: the area's walls are the dark ones; the player goes by the waypoints, the last one ends
        /// the step; there the gate ahead opens for the wave, the area closes round him and the fog thickens.</summary>
        private static void WalkSteps(GameObject scenario)
        {
            GameObject street = Step(scenario, "Street", typeof(WriteMessageActionTask), typeof(SwapSphereAreaTypeActionTask));
            Message(street, "Walk_FollowMessage_Key");
            SceneBuilder.Set(street.GetComponent<SwapSphereAreaTypeActionTask>(), "invisibleWallType", InvisibleWallType.Dark);
            Step(scenario, "Walk", typeof(MovePlayerActionTask), typeof(PlayerMovingWaitTask))
                .GetComponent<MovePlayerActionTask>().Route = Waypoints.Select(point => Point("Waypoint", point)).ToArray();

            GameObject opens = Step(scenario, "GateOpens", typeof(SetGameObjectActiveActionTask), typeof(SetSphereAreaActionTask), typeof(WriteMessageActionTask),
                typeof(SetFogSettingsTask));
            opens.transform.position = Waypoints[Waypoints.Length - 1];
            SceneBuilder.Set(opens.GetComponent<SetGameObjectActiveActionTask>(), "gameObject", Box("Gate", Gate, new Vector3(4f, 2f, 0.5f)).gameObject);
            SceneBuilder.Set(opens.GetComponent<SetSphereAreaActionTask>(), "radius", 10f);
            Message(opens, "Walk_GateMessage_Key");
            SetFogSettingsTask fog = opens.GetComponent<SetFogSettingsTask>();
            SceneBuilder.Set(fog, "minDistance", 5f);
            SceneBuilder.Set(fog, "maxDistance", 40f);
            SceneBuilder.Set(fog, "isNeedLerp", true);
            SceneBuilder.Set(fog, "lerpTime", 3f);
        }

        /// <summary>The boss comes round the wall to the player, a camera following him from behind the place where he
        /// stops, while the location's timelines and his entrance's play; he roars in a cut-scene (the game view
        /// closed, the player invincible, the camera orbiting him), strikes twice, then fights on. His death, whenever
        /// it comes, wins; once the player's HP is down to half, a timer gives him ten seconds, and its end loses.</summary>
        private static void BossSteps(GameObject scenario)
        {
            scenario.AddComponent<BossDieWaitTask>();
            Transform[] route = BossRoute.Select(point => Point("BossRoutePoint", point)).ToArray();
            GameObject comes = Step(scenario, "BossComes", typeof(SpawnBossActionTask), typeof(SwapCameraActionTask), typeof(EnvironmentTimelinesStartActionTask),
                typeof(TimelineStartActionTask), typeof(MoveBossActionTask), typeof(BossMovingWaitTask));
            SpawnBossActionTask spawn = comes.GetComponent<SpawnBossActionTask>();
            spawn.Boss = Boss();
            Transform spawnPoint = Point("BossSpawn", BossSpawn);
            spawnPoint.rotation = Quaternion.LookRotation(Vector3.back);
            SceneBuilder.Set(spawn, "spawnPoint", spawnPoint);
            SwapCamera(comes, CameraBehaviourNames.BasicCameraName, route[route.Length - 1]);
            SceneBuilder.Set(comes.GetComponent<EnvironmentTimelinesStartActionTask>(), "playableDirectors", new[] { Timeline("LocationTimeline", 10f, true) });
            SceneBuilder.Set(comes.GetComponent<TimelineStartActionTask>(), "playableDirector", Timeline("BossEntranceTimeline", 2f, false));
            SceneBuilder.Set(comes.GetComponent<TimelineStartActionTask>(), "detachedObjects", new GameObject[0]);
            SceneBuilder.Set(comes.GetComponent<MoveBossActionTask>(), "route", route);

            GameObject roars = Step(scenario, "BossRoars", typeof(SetPlayerInvincibleActionTask), typeof(SwapCameraActionTask), typeof(TimelineWaitTask));
            SceneBuilder.Set(roars.GetComponent<SetPlayerInvincibleActionTask>(), "isInvincible", true);
            SwapCamera(roars, CameraBehaviourNames.OrbitCameraName, route[route.Length - 1]);
            SceneBuilder.Set(roars.GetComponent<TimelineWaitTask>(), "playableDirector", Timeline("BossRoarTimeline", 3f, false));
            SceneBuilder.Set(roars.GetComponent<TimelineWaitTask>(), "detachedObjects", new GameObject[0]);

            GameObject strikes = Step(scenario, "BossStrikes", typeof(SwapCameraActionTask), typeof(SetPlayerInvincibleActionTask), typeof(BossDoActionByIDActionTask),
                typeof(BossActionFinishWaitTask));
            SwapCamera(strikes, CameraBehaviourNames.ThirdPersonCameraName, null);
            strikes.GetComponent<BossDoActionByIDActionTask>().BossAcctionID = (int)SimpleBossActionTypes.MeleeAttak;
            strikes.GetComponent<BossDoActionByIDActionTask>().Count = 2;
            GameObject fights = Step(scenario, "BossFights", typeof(BossDoActionByIDActionTask), typeof(HPWaitTask));
            fights.GetComponent<BossDoActionByIDActionTask>().BossAcctionID = (int)SimpleBossActionTypes.MeleeAttak;
            fights.GetComponent<HPWaitTask>().IsGreater = true;
            fights.GetComponent<HPWaitTask>().WaitedHP = 50f;
            GameObject lastStand = Step(scenario, "LastStand", typeof(WriteMessageActionTask), typeof(TimerWaitTask));
            Message(lastStand, "Boss_HurryMessage_Key");
            lastStand.GetComponent<TimerWaitTask>().WaitTime = 10f;
            SceneBuilder.Set(lastStand.GetComponent<TimerWaitTask>(), "isNeedDisplayTimer", true);
            Step(scenario, "TimeOut", typeof(LoseActionTask));
        }

        /// <summary>The camera's mode from the step on, looking at the point (none: at the player).</summary>
        private static void SwapCamera(GameObject step, string mode, Transform lookAt)
        {
            SceneBuilder.Set(step.GetComponent<SwapCameraActionTask>(), "modeName", mode);
            SceneBuilder.Set(step.GetComponent<SwapCameraActionTask>(), "lookAtObject", lookAt);
        }

        /// <summary>A timeline of that length; a cut-scene's object waits inactive until its task plays it.</summary>
        private static PlayableDirector Timeline(string name, double duration, bool active)
        {
            PlayableDirector director = new GameObject(name, typeof(PlayableDirector)).GetComponent<PlayableDirector>();
            SceneBuilder.Set(director, "m_Duration", duration);
            director.gameObject.SetActive(active);
            return director;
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
