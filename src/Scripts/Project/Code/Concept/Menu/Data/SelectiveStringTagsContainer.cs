/*
 * Fixed string lists for mob names, scenes, visual effects, sounds, camera behaviours, rig paths
 * and tutorial UI elements. The class sits in the global namespace and holds only static data.
 * Each list is a public static readonly array, so the field cannot be reassigned, but any element
 * can still be overwritten at runtime and every reader would see the change.
 */
using Brarorix.Concept.Round.Player;

public class SelectiveStringTagsContainer
{
    /// <summary>
    /// Eight mob names, starting with BaseEnemy.
    /// </summary>
    public static readonly string[] MobNames =
    {
        "BaseEnemy",
        "RobotSmall",
        "RobotMedium",
        "BrokenRobot",
        "BronzeRobot",
        "HumanoidRobot",
        "AngryRobot",
        "RoboDog"
    };
    
    /// <summary>
    /// Scene names, 37 in all: InitScene and Menu, a tutorial round, main rounds 1 to 24 and a
    /// boss, five support rounds, three location scenes and a challenge scene.
    /// </summary>
    public static readonly string[] SceneNames = {
        "InitScene",
        "Menu",
        "RoundMainT1_Tutorial",
        "RoundMainT1_1",
        "RoundMainT1_2",
        "RoundMainT1_3",
        "RoundMainT1_4",
        "RoundMainT1_5",
        "RoundMainT1_6",
        "RoundMainT1_7",
        "RoundMainT1_8",
        "RoundMainT1_9",
        "RoundMainT1_10",
        "RoundMainT1_11",
        "RoundMainT1_12",
        "RoundMainT1_13",
        "RoundMainT1_14",
        "RoundMainT1_15",
        "RoundMainT1_16",
        "RoundMainT1_17",
        "RoundMainT1_18",
        "RoundMainT1_19",
        "RoundMainT1_20",
        "RoundMainT1_21",
        "RoundMainT1_22",
        "RoundMainT1_23",
        "RoundMainT1_24",
        "RoundMainT1_Boss",
        "RoundSupportT1_1",
        "RoundSupportT1_2",
        "RoundSupportT1_3",
        "RoundSupportT1_4",
        "RoundSupportT1_5",
        "LocationSceneAlpha",
        "LocationSceneAlphaInteriorHall",
        "LocationSceneAlphaInteriorRoom",
        "ChallengeScenario"
    };
    
    /// <summary>
    /// Effect paths grouped by the part before the slash, 25 entries in all. Index 0 holds the
    /// plain string None rather than a path, and the last four entries sit under Test.
    /// </summary>
    public static readonly string[] VisualEffect =
    {
        "None",
        "Shot tracer/Bullet/Light",
        "Muzzle fire/Bullet/Medium",
        "Muzzle fire/Bullet/Heavy",
        "Buff/Player/QuadDamage",
        "Buff/Player/Adrenaline",
        "Hit/Sparks",
        "Hit/Dust",
        "Explosion/Impulse",
        "Explosion/Dust",
        "Death/Robot/Explosion",
        "Death/Robot/Head explosion",
        "Damaged/Robot/Sparks",
        "Spawn/Robot/Simple",
        "PickUp/Money/Spawn",
        "PickUp/Money/SmallDestroy",
        "PickUp/Money/MiddleDestroy",
        "PickUp/Money/BigDestroy",
        "PickUp/Money/SmallIndicator",
        "PickUp/Money/MiddleIndicator",
        "PickUp/Money/BigIndicator",
        "Test/Tracer",
        "Test/Muzzle fire",
        "Test/UI particles",
        "Test/Explosion"
    };
    
    /// <summary>
    /// Sound paths, 43 entries, with the category before the slash. Entries are not grouped by
    /// category; for example, Weapon/ShootVector comes after the Player entries.
    /// </summary>
    public static readonly string[] SoundTypes =
    {
        "Hit/BulletHit",
        "Hit/MeeleHit",
        "Weapon/Recharge",
        "Weapon/Change",
        "Weapon/ShootM4",
        "Weapon/ShootPistolSmall",
        "Weapon/ShootPistolBig",
        "Weapon/ShootPistAutoSmall",
        "Weapon/ShootPistAutoBig",
        "Weapon/ShootAuto",
        "Weapon/ShootBullets",
        "Weapon/ShootShortgun",
        "Move/Player",
        "Hit/Player",
        "Hit/PlayerVocal",
        "Player/LowHpPulse",
        "Player/LowHpBreathing",
        "Player/Dying",
        "Weapon/ShootVector",
        "UI/ButtonClick",
        "Music/MenuMusic",
        "UI/BattaryUse",
        "UI/LevelStart",
        "UI/ListSelect",
        "UI/MenuTabSelect",
        "UI/NoClick",
        "UI/ScrollbarUpdate",
        "UI/Upgrade",
        "UI/YesClick",
        "Item/Grenade",
        "Item/AmmoBag",
        "Item/Adrenalin",
        "Item/HealthPack",
        "Move/Enemy",
        "Enemy/Attack",
        "Hit/Enemy",
        "Enemy/Dying",
        "Enemy/Vocal",
        "Event/LevelEnd",
        "Music/Backgound",
        "SpawnFx/Simple",
        "PickUp/CollectCoin",
        "PickUp/ThrowCoin"
    };

    /// <summary>
    /// Filled from CameraBehaviourNames members at type initialization, so changing a name there
    /// changes this list.
    /// </summary>
    public static readonly string[] CameraBehaviours = 
    {
        CameraBehaviourNames.HardFollowName,
        CameraBehaviourNames.BasicCameraName,
        CameraBehaviourNames.OrbitCameraName,
        CameraBehaviourNames.ControllableOrbitCameraName,
        CameraBehaviourNames.ThirdPersonCameraName,
        CameraBehaviourNames.HardControllThirdPersonCameraBehaviourName
    };

    /// <summary>
    /// Two rig paths taken from RigPathway: right upper arm, then left.
    /// </summary>
    public static readonly string[] RigPathways =
    {
        RigPathway.UpperArmRight,
        RigPathway.UpperArmLeft
    };

    /// <summary>
    /// Tutorial UI targets: nine prefixed Menu/ and five prefixed Game/.
    /// </summary>
    public static readonly string[] TutorialUIElements =
    {
        "Menu/TakeRoundReward",
        "Menu/GoToShop",
        "Menu/BuyWeapon",
        "Menu/ConfirmRightButton",
        "Menu/EquipGun",
        "Menu/EquipInFirstSlot",
        "Menu/BackButton",
        "Menu/Missions",
        "Menu/Start",
        "Game/Aim",
        "Game/Shoot",
        "Game/ChangeWeapon",
        "Game/Move",
        "Game/UseAbility"
    };
}
