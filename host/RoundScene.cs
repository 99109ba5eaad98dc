using System;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.Camera.Behaviour;
using Brarorix.Concept.Round.Environment;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.Input;
using Brarorix.Concept.Round.PauseUI;
using Brarorix.Concept.Round.PickUp;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Concept.Round.Scenario.Tasks;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Brarorix.Host
{
    /// <summary>
    /// The round scenes that the missions and the tutorial start, and their location: the round's managers and
    /// views, one plain scenario (a wave of enemies to kill; the player's death loses), the player start; the
    /// location's ground and wall colliders, whose path map is src/Resources/LocationSceneAlpha.json. The prefabs
    /// that the round's data names (player, mob, weapon and UI models) are made here.
    /// </summary>
    public static partial class RoundScene
    {
        public const string Location = "LocationSceneAlpha";
        public static readonly string[] Rounds = { Scenes.TutorialRound, "RoundMainT1_1", WalkRound, BossRound };

        public static readonly Vector3 PlayerStart = new Vector3(0f, 0f, -8f);
        public static readonly Vector3 EnemySpawn = new Vector3(0f, 0f, 10f);

        public static void Register()
        {
            RegisterContentPrefabs();
            foreach (string round in Rounds)
                SceneManager.Register(round, () => BuildRound(round));
            SceneManager.Register(Location, BuildLocation);
            Resources.RegisterPrefab("Round/Player", Player);
            Resources.RegisterPrefab("Round/PlayerRagdoll", () => Humanoid("PlayerRagdoll"));
            Resources.RegisterPrefab("Round/Mobs/BaseEnemy", Mob);
            Resources.RegisterPrefab("Round/InvisibleWall", () => GameObject.CreatePrefab("InvisibleWall", typeof(Animator)));
            Resources.RegisterPrefab("Round/InvisibleWallDark", () => GameObject.CreatePrefab("InvisibleWallDark", typeof(Animator)));
            Resources.RegisterPrefab("Round/NextPointEffect", () => GameObject.CreatePrefab("NextPointEffect"));
            Resources.RegisterPrefab("Weapons/GameModel", WeaponModel);
            Resources.RegisterPrefab("Weapons/IKPoints", WeaponIKPoints);
            RegisterCombatPrefabs();
        }

        private static void BuildRound(string round)
        {
            SceneContext context = SceneBuilder.Context<SceneContext>();
            List<Component> managers = SceneBuilder.Singletons("Brarorix.Concept.Round", "Brarorix.Concept.Menu.Options")
                .Where(manager => !(manager is InputManager)).ToList();
            List<Component> views = SceneBuilder.Views(context, "Brarorix.Concept.Round", "Brarorix.Concept.Menu.Options");

            Transform playerStart = new GameObject("PlayerStart").transform;
            playerStart.position = PlayerStart;
            BuildScenario(context, playerStart, round);
            BuildContent(round, managers, views);

            PlayerManager player = managers.OfType<PlayerManager>().Single();
            player.PlayerModel = Resources.Load<GameObject>("Round/Player");
            player.PlayerRagdoll = Resources.Load<GameObject>("Round/PlayerRagdoll");
            player.PlayerMaxHP = 100f;

            CameraManager camera = managers.OfType<CameraManager>().Single();
            ThirdPersonCameraBehaviour behaviour = new GameObject("ThirdPerson", typeof(ThirdPersonCameraBehaviour)).GetComponent<ThirdPersonCameraBehaviour>();
            behaviour.transform.SetParent(camera.transform, false);
            behaviour.Offset = new Vector3(0.5f, 1.7f, 0f);
            behaviour.Distance = 3f;
            behaviour.XSpeed = behaviour.YSpeed = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
            behaviour.YLimitMax = 60f;
            behaviour.YLimitMin = -30f;
            // The scenario's camera modes: an orbit round a point, and a camera that follows one from behind.
            OrbitCameraBehaviour orbit = new GameObject("Orbit", typeof(OrbitCameraBehaviour)).GetComponent<OrbitCameraBehaviour>();
            orbit.transform.SetParent(camera.transform, false);
            orbit.OrbitRadius = 6f;
            orbit.UpRotationSpeed = 120f;
            orbit.VerticalAngle = 20f;
            orbit.PositionLerpSpeed = orbit.RotationLerpSpeed = 20f;
            orbit.TargetOffset = Vector3.up * 1.5f;
            BasicCameraBehaviour basic = new GameObject("Basic", typeof(BasicCameraBehaviour)).GetComponent<BasicCameraBehaviour>();
            basic.transform.SetParent(camera.transform, false);
            basic.TargetOffset = Vector3.up * 1.5f;
            basic.CameraOffset = new Vector3(2f, 1.5f, -6f);

            managers.OfType<PauseUIController>().Single().QuitSceneName = Scenes.Menu;
            SwarmManager swarm = managers.OfType<SwarmManager>().Single();
            SceneBuilder.Set(swarm, "damagedEffectType", "Damaged/Robot/Sparks");
            SceneBuilder.Set(swarm, "deathEffectType", "Death/Robot/Explosion");
            SceneBuilder.Set(swarm, "deathByHeadshotEffectType", "Death/Robot/Head explosion");

            GameView gameView = views.OfType<GameView>().Single();
            // The boss's name is shown on his HP display.
            ((Text)SceneBuilder.Get(gameView, "bossName")).transform.SetParent(((Slider)SceneBuilder.Get(gameView, "bossHPSlider")).transform, false);
            gameView.HideBossHPDisplay();
            gameView.ToggleTimer(false);
            SceneBuilder.Set(gameView, "dangerIndicatorPrefab", UIPrefab<DangerIndicator>("DangerIndicator", typeof(CanvasGroup)));
            SceneBuilder.Set(gameView, "headshotMessagePrefab", UIPrefab<Animator>("HeadshotMessage"));
            SceneBuilder.Set(gameView, "multikillMessagePrefab", UIPrefab<MultikillItem>("MultikillMessage", typeof(Animator), typeof(Image)));
            SceneBuilder.Set(gameView, "messageItemPrefab", UIPrefab<MessageItem>("Message", typeof(Animator), typeof(Text)));
            // The blood that a blow on the player splashes on the screen: blank images, hidden until one is emitted.
            BloodEmitter blood = (BloodEmitter)SceneBuilder.Get(gameView, "bloodEmitter");
            SceneBuilder.Set(blood, "fadeTime", 1f);
            SceneBuilder.Set(blood, "bloodImagesList", Enumerable.Range(1, 3).Select(index =>
            {
                UIPseudoparticle drop = Control<UIPseudoparticle>(blood.transform, "Blood" + index, typeof(Image));
                SceneBuilder.Set(drop, "image", drop.GetComponent<Image>());
                drop.GetComponent<Image>().enabled = false;
                return drop;
            }).ToList());
            BuildCombat(managers, gameView);
        }

        /// <summary>The plain scenario: one wave of mobs and the wait for their kills; the scenario's end wins and the
        /// player's death loses. The tutorial's wave comes with its lessons: the gun fires by itself at the first
        /// robot; then the auto attack is off, and a headshot (or the last robot's fall) ends the round.</summary>
        private static void BuildScenario(SceneContext context, Transform playerStart, string round)
        {
            GameObject scenario = new GameObject("Scenario", typeof(ScenarioManager), typeof(ScenarioEndWaitTask), typeof(PlayerDieWaitTask));
            scenario.SetActive(false);
            context.SingletonBeanPresetObjects.Add(scenario);
            ScenarioManager manager = scenario.GetComponent<ScenarioManager>();
            SceneBuilder.Set(manager, "menuSceneName", Scenes.Menu);
            SceneBuilder.Set(manager, "locationSceneName", Location);
            SceneBuilder.Set(manager, "playerStartTransform", playerStart);
            scenario.GetComponent<PlayerDieWaitTask>().GoodWaitCondition = false;
            if (round == BossRound)
            {
                BossSteps(scenario);
                return;
            }
            if (round == WalkRound)
                WalkSteps(scenario);
            bool tutorial = round == Scenes.TutorialRound;
            if (tutorial)
                Message(Step(scenario, "Lesson", typeof(WriteMessageActionTask)), "Tutorial_AutoAttackMessage_Key");

            GameObject wave = new GameObject("Wave", typeof(SpawnEnemiesActionTask), typeof(KillWaitTask));
            wave.transform.SetParent(scenario.transform, false);
            SpawnEnemiesActionTask spawn = wave.GetComponent<SpawnEnemiesActionTask>();
            spawn.Position = new GameObject("EnemySpawn").transform;
            spawn.Position.position = EnemySpawn;
            spawn.Position.rotation = Quaternion.LookRotation(Vector3.back);
            spawn.MobName = "BaseEnemy";
            spawn.Count = 2;
            spawn.SpawnAreaSize = 2f;
            // the wave's own robots, not the street's pedestrians, end it
            SceneBuilder.Set(wave.GetComponent<KillWaitTask>(), "needKillCount", tutorial ? 1 : 2);
            SceneBuilder.Set(wave.GetComponent<KillWaitTask>(), "useTargetEnemyType", true);
            SceneBuilder.Set(wave.GetComponent<KillWaitTask>(), "targetEnemyType", spawn.MobName);
            if (!tutorial)
                return;

            GameObject headshot = Step(scenario, "Headshot", typeof(EnableDisableAutoAttackActionTask), typeof(WriteMessageActionTask), typeof(HeadshotWaitTask),
                typeof(KillWaitTask));
            Message(headshot, "Tutorial_HeadshotMessage_Key");
            SceneBuilder.Set(headshot.GetComponent<HeadshotWaitTask>(), "targetHeadshotCount", 1);
            SceneBuilder.Set(headshot.GetComponent<KillWaitTask>(), "needKillCount", 1);
        }

        /// <summary>The step's message on the game view, by its localization key, for five seconds.</summary>
        private static void Message(GameObject step, string key)
        {
            SceneBuilder.Set(step.GetComponent<WriteMessageActionTask>(), "message", key);
            SceneBuilder.Set(step.GetComponent<WriteMessageActionTask>(), "displayTime", 5f);
        }

        /// <summary>The location: the ground, its bounds along the edge of the ground and of its path map (the player
        /// walks inside them), a wall across the way from the spawn to the player start (the path map's unwalkable
        /// sectors), and its content.</summary>
        private static void BuildLocation()
        {
            Box("Ground", new Vector3(0f, -0.5f, 0f), new Vector3(40f, 1f, 40f));
            for (int side = 0; side < 4; side++)
                Box("Bound", Quaternion.Euler(0f, 90f * side, 0f) * new Vector3(0f, 0f, 19.5f), side % 2 == 0 ? new Vector3(40f, 4f, 1f) : new Vector3(1f, 4f, 40f));
            Box("Wall", new Vector3(0f, 1f, 1f), new Vector3(8f, 2f, 2f));
            BuildLocationContent();
        }

        private static BoxCollider Box(string name, Vector3 center, Vector3 size)
        {
            BoxCollider box = new GameObject(name, typeof(BoxCollider)).GetComponent<BoxCollider>();
            box.transform.position = center;
            box.size = size;
            return box;
        }

        /// <summary>A rigged model: the bones that the player's code finds by path (chest, both upper arms).</summary>
        private static GameObject Humanoid(string name, params Type[] components)
        {
            GameObject model = GameObject.CreatePrefab(name, components);
            Transform chest = Node(Node(Node(Node(model.transform, "metarig"), "hips"), "spine", 1f), "chest", 0.4f);
            Node(Node(chest, "shoulder.R"), "upper_arm.R").gameObject.AddComponent<WeaponPlacehodler>();
            Node(Node(chest, "shoulder.L"), "upper_arm.L");
            Animator animator = model.GetComponent<Animator>();
            // The locomotion blend tree walks 3 m/s forward and sideways.
            if (animator != null)
                animator.runtimeAnimatorController = new RuntimeAnimatorController(new[] { "Base Layer", "Weapon Layer" },
                    Clip("Locomotion", 1f), Clip("WeaponIdle", 1f), Clip("WeaponReload", 1.5f), Clip("ItemUse", 1f))
                    .RootMotion("Forward", new Vector3(0f, 0f, 3f)).RootMotion("Side", new Vector3(3f, 0f, 0f));
            return model;
        }

        private static GameObject Mob()
        {
            return Mob<SwarmHittable>("BaseEnemy");
        }

        /// <summary>A mob (or pedestrian, or boss): an animator with the clips that EnemyAnimatorController reads, the
        /// bones, and a hittable body and head.</summary>
        private static GameObject Mob<T>(string name) where T : Hittable
        {
            GameObject mob = GameObject.CreatePrefab(name, typeof(Animator), typeof(BonesHelper));
            mob.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(new[] { "Base Layer" },
                Clip("Move", 1f), Clip("Attack", 1f), Clip("Hitted", 0.3f), Clip("Die", 1.5f));
            Transform chest = Node(mob.transform, "chest", 1.2f, typeof(BoxCollider), typeof(T));
            chest.GetComponent<BoxCollider>().size = new Vector3(0.6f, 1.2f, 0.4f);
            Transform head = Node(mob.transform, "head", 1.8f, typeof(SphereCollider), typeof(T));
            head.GetComponent<SphereCollider>().radius = 0.2f;
            head.GetComponent<T>().HittableType = HittableType.Head;
            SceneBuilder.Set(mob.GetComponent<BonesHelper>(), "chest", chest);
            SceneBuilder.Set(mob.GetComponent<BonesHelper>(), "head", head);
            return mob;
        }

        private static GameObject WeaponModel()
        {
            GameObject weapon = GameObject.CreatePrefab("Weapon");
            Node(weapon.transform, "Muzzle", 0f, typeof(WeaponMuzzle)).localPosition = new Vector3(0f, 0f, 0.6f);
            return weapon;
        }

        private static GameObject WeaponIKPoints()
        {
            WeaponIKPoints points = GameObject.CreatePrefab("IKPoints", typeof(WeaponIKPoints)).GetComponent<WeaponIKPoints>();
            points.WeaponPivot = Node(points.transform, "Pivot");
            points.RightHandPoint = Node(points.WeaponPivot, "RightHand");
            points.RightElbowPoint = Node(points.WeaponPivot, "RightElbow");
            points.LeftHandPoint = Node(points.WeaponPivot, "LeftHand");
            return points.gameObject;
        }

        /// <summary>A UI prefab whose own component's widget fields point at the root's widgets.</summary>
        private static T UIPrefab<T>(string name, params Type[] widgets) where T : Component
        {
            GameObject prefab = GameObject.CreatePrefab(name, widgets.Concat(new[] { typeof(RectTransform), typeof(T) }).ToArray());
            T component = prefab.GetComponent<T>();
            foreach (var field in component.GetType().GetFields().Where(field => typeof(Component).IsAssignableFrom(field.FieldType)))
                field.SetValue(component, prefab.GetComponent(field.FieldType));
            Animator animator = prefab.GetComponent<Animator>();
            if (animator != null)
                animator.runtimeAnimatorController = new RuntimeAnimatorController(new[] { "Base Layer" }, Clip("Show", 1f));
            return component;
        }

        private static Transform Node(Transform parent, string name, float height = 0f, params Type[] components)
        {
            Transform node = GameObject.CreatePrefab(name, components).transform;
            node.SetParent(parent, false);
            node.localPosition = Vector3.up * height;
            return node;
        }

        private static AnimationClip Clip(string name, float length)
        {
            return new AnimationClip { name = name, length = length };
        }
    }
}
