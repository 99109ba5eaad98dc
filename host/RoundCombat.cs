/*
 * Sets up the round's combat pieces in code. BuildCombat takes the round's managers and game view.
 * It sets the layer masks for shots and drops, creates the touch pad, buttons, displays and
 * tutorial agents, and adds the usable items under the inventory manager. It also adds two camera
 * behaviours and gives the ability manager a single shoot-area ability that switches to them.
 * RegisterCombatPrefabs registers the Money and GameplayLog methods under resource paths. The
 * player's sensor mask and the money's layer both come from PickUpLayer, so they always match.
 */
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Global.Tutorial;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.Camera.Behaviour;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.GameUI.Displays;
using Brarorix.Concept.Round.GameplayLog;
using Brarorix.Concept.Round.Input;
using Brarorix.Concept.Round.Input.AdditionalComponents;
using Brarorix.Concept.Round.Inventory;
using Brarorix.Concept.Round.Inventory.UsableItems;
using Brarorix.Concept.Round.PickUp;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Round.SuperAbilities;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Host
{
    /// <summary>
    /// The round's combat as its scene holds it: the game view's touch pad, buttons and displays, the layers that
    /// shots and drops see, the inventory's usable items, the super ability with its camera modes, and the money
    /// that the mobs drop (src/Resources/PickUpDataBase.json) for the player's pick-up sensor.
    /// </summary>
    public static partial class RoundScene
    {
        /// <summary>The location, the mobs' bodies and heads: what shots, explosions and drops meet.</summary>
        private const int DefaultLayer = 1 << 0;
        /// <summary>
        /// DefaultLayer is a bit mask, while these three are layer indices. Index 2 is Unity's
        /// built-in Ignore Raycast layer.
        /// </summary>
        private const int IgnoreRaycastLayer = 2;
        private const int PlayerLayer = 8;
        private const int PickUpLayer = 9;
        /// <summary>
        /// The player's pick-up trigger uses this radius.
        /// </summary>
        public const float PickUpRadius = 3f;

        private static void RegisterCombatPrefabs()
        {
            Resources.RegisterPrefab("Round/PickUps/Money", Money);
            Resources.RegisterPrefab("Round/GameplayLog", GameplayLog);
        }

        private static void BuildCombat(List<Component> managers, GameView gameView)
        {
            ShootManager shoot = managers.OfType<ShootManager>().Single();
            // The mask 1 contains only layer 0, so shots see only objects on the default layer.
            shoot.ShootLayerMask = DefaultLayer;
            SceneBuilder.Set(shoot, "sparksHitEffectType", "Hit/Sparks");
            SceneBuilder.Set(shoot, "dustHitEffectType", "Hit/Dust");
            // The box camera dummy is placed on the Ignore Raycast layer.
            managers.OfType<BoxCameraDummy>().Single().gameObject.layer = IgnoreRaycastLayer;
            // The value is boxed as a LayerMask rather than an int, to match the type of the field
            // set by name.
            SceneBuilder.Set(managers.OfType<PickUpManager>().Single(), "dropSurfaceLayerMask", (LayerMask)DefaultLayer);

            Transform view = gameView.transform;
            InputTouchPad pad = Control<InputTouchPad>(view, "TouchPad");
            // The touch pad's two axes feed the Horizontal and Vertical inputs.
            pad.Sensitivity = 2f;
            pad.HorizontalType = InputType.Horizontal;
            pad.VecrticalType = InputType.Vertical;
            InputButton fire = Control<InputButton>(view, "FireButton");
            fire.Type = InputType.Shoot;
            // CanHoldDown lets the fire button keep firing while it is held.
            fire.CanHoldDown = true;
            Control<InputButton>(view, "ReloadButton").Type = InputType.Reload;
            InputButton changeWeapon = Control<InputButton>(view, "ChangeWeaponButton");
            changeWeapon.Type = InputType.ChangeWeapon;
            // Slot 0 becomes ItemSlot1 with UseConsumableSlotOne and display index 0. Slot 1
            // becomes ItemSlot2 with UseConsumableSlotTwo and index 1.
            for (int slot = 0; slot < 2; slot++)
            {
                InputButton slotButton = Control<InputButton>(view, "ItemSlot" + (slot + 1));
                slotButton.Type = slot == 0 ? InputType.UseConsumableSlotOne : InputType.UseConsumableSlotTwo;
                EquippedConsumableDisplay display = slotButton.gameObject.AddComponent<EquippedConsumableDisplay>();
                display.SlotIndex = slot;
                display.IsRoundDisplay = true;
                SceneBuilder.Fill(display);
            }
            ((Button)SceneBuilder.Get(gameView, "turnButton")).gameObject.AddComponent<InputButton>().Type = InputType.Turn;
            InputButton abilityButton = ((Button)SceneBuilder.Get(gameView, "abilityButton")).gameObject.AddComponent<InputButton>();
            abilityButton.Type = InputType.UseAblity1;
            // Each button of the view sounds a click when touched.
            foreach (InputButton button in view.GetComponentsInChildren<InputButton>(true))
                button.gameObject.AddComponent<PointerDownSound>().Sound = "UI/ButtonClick";
            // The tutorial's agents: the aim on the touch pad (a move of the finger both ways), the shot, the weapon
            // change and the ability on their buttons.
            InputTutorialAgent aimAgent = SceneBuilder.Agent<InputTutorialAgent>(pad, "Game/Aim");
            // The aim step tracks both axes, with a track time of 0.
            SceneBuilder.Set(aimAgent, "trackedInputs", new[] { InputType.Horizontal, InputType.Vertical });
            SceneBuilder.Set(aimAgent, "trackTime", 0f);
            SceneBuilder.Agent<ClickTutorialAgent>(fire, "Game/Shoot");
            SceneBuilder.Agent<ClickTutorialAgent>(changeWeapon, "Game/ChangeWeapon");
            SceneBuilder.Agent<ClickTutorialAgent>(abilityButton, "Game/UseAbility");
            // The displays are built on a Text, an Image and a Slider, not on the default Button.
            Control<BulletsDisplay>(view, "Bullets", typeof(Text));
            Control<WeaponDisplay>(view, "Weapon", typeof(Image));
            Control<HPSliderDisplay>(view, "HP", typeof(Slider));

            Transform inventory = managers.OfType<InventoryManager>().Single().transform;
            // Each usable item is created as a child of the inventory manager.
            Item<UsableHealthPack>(inventory);
            Item<UsableAmmoBag>(inventory);
            UsableGrenade grenade = Item<UsableGrenade>(inventory);
            SceneBuilder.Set(grenade, "explosionEffectType", "Explosion/Impulse");
            SceneBuilder.Set(grenade, "explosionSound", "Item/Grenade");
            // The grenade prefab carries a Rigidbody along with its GrenadeInstance component.
            SceneBuilder.Set(grenade, "grenadeInstancePrefab", GameObject.CreatePrefab("Grenade", typeof(Rigidbody), typeof(GrenadeInstance)).GetComponent<GrenadeInstance>());
            SceneBuilder.Set(Item<UsableAdrenalin>(inventory), "effectType", "Buff/Player/Adrenaline");
            SceneBuilder.Set(Item<UsableMultipleDamage>(inventory), "effectType", "Buff/Player/QuadDamage");

            CameraManager camera = managers.OfType<CameraManager>().Single();
            new GameObject("HardFollow", typeof(HardFollowBehaviour)).transform.SetParent(camera.transform, false);
            // Both new behaviours are placed under the camera manager, next to any behaviours that
            // already exist there.
            HardControllThirdPersonCameraBehaviour aim = new GameObject("HardControllThirdPerson", typeof(HardControllThirdPersonCameraBehaviour))
                .GetComponent<HardControllThirdPersonCameraBehaviour>();
            aim.transform.SetParent(camera.transform, false);
            // The aim behaviour copies its offset and distance from the ThirdPersonCameraBehaviour
            // already under the camera, so that behaviour must exist before this runs.
            ThirdPersonCameraBehaviour thirdPerson = camera.GetComponentInChildren<ThirdPersonCameraBehaviour>();
            aim.Offset = thirdPerson.Offset;
            aim.Distance = thirdPerson.Distance;

            AbilityManager abilities = managers.OfType<AbilityManager>().Single();
            ShootAreaAbility ability = new GameObject("ShootArea", typeof(ShootAreaAbility)).GetComponent<ShootAreaAbility>();
            ability.transform.SetParent(abilities.transform, false);
            // The ability's two camera modes are given by their names in CameraBehaviourNames: one
            // for following and one for controlled third-person aiming.
            SceneBuilder.Set(ability, "cameraMod", CameraBehaviourNames.HardFollowName);
            SceneBuilder.Set(ability, "controllCameraMod", CameraBehaviourNames.HardControllThirdPersonCameraBehaviourName);
            SceneBuilder.Set(ability, "muzzleFireType", "Muzzle fire/Bullet/Heavy");
            SceneBuilder.Set(ability, "cameraTargetPrefab", GameObject.CreatePrefab("AbilityCameraTarget"));
            SceneBuilder.Set(ability, "bulletPrefab", GameObject.CreatePrefab("AbilityBullet"));
            ability.ShootSound = "Weapon/ShootPistolBig";
            // The manager's abilities array is replaced, so this ability is the only one.
            SceneBuilder.Set(abilities, "abilities", new BaseAbility[] { ability });
        }

        /// <summary>The player's model, with the trigger around him that meets the money lying on the ground; his body
        /// is not kinematic, so the location's walls stop his walk.</summary>
        private static GameObject Player()
        {
            // The sphere collider is a trigger with radius PickUpRadius, which is 3.
            GameObject player = Humanoid("Player", typeof(Animator), typeof(IKReceiver), typeof(PlayerPickUpSensor), typeof(SphereCollider), typeof(Rigidbody));
            player.layer = PlayerLayer;
            SphereCollider sensor = player.GetComponent<SphereCollider>();
            sensor.isTrigger = true;
            sensor.radius = PickUpRadius;
            // 1 << 9 gives 512, a mask of the pick-up layer alone, which is the layer Money sets
            // on its prefab.
            SceneBuilder.Set(player.GetComponent<PlayerPickUpSensor>(), "LayerMask", (LayerMask)(1 << PickUpLayer));
            return player;
        }

        private static GameObject Money()
        {
            // The money prefab has a small trigger of radius 0.3 on PickUpLayer. It is found by
            // the player's sensor, not by shots.
            GameObject money = GameObject.CreatePrefab("Money", typeof(Animator), typeof(SphereCollider), typeof(MoneyPickUpObject));
            money.layer = PickUpLayer;
            money.GetComponent<SphereCollider>().isTrigger = true;
            money.GetComponent<SphereCollider>().radius = 0.3f;
            // The field is set by name to a Vector2Int from 5 to 10.
            SceneBuilder.Set(money.GetComponent<MoneyPickUpObject>(), "moneyDropRange", new Vector2Int(5, 10));
            return money;
        }

        /// <summary>A number that rises over a hit or a pick-up on the game view.</summary>
        private static GameObject GameplayLog()
        {
            LogMessageObject log = UIPrefab<LogMessageObject>("GameplayLog", typeof(Animator), typeof(Text));
            // The log's text and animator fields point to components on the log's own object.
            SceneBuilder.Set(log, "messageText", log.GetComponent<Text>());
            SceneBuilder.Set(log, "animator", log.GetComponent<Animator>());
            return log.gameObject;
        }

        /// <summary>A control or display of the game view: its widget (a button, as show lists it, by default) with the
        /// game's component.</summary>
        private static T Control<T>(Transform view, string name, params System.Type[] widgets) where T : Component
        {
            // If no widget types are given, the control is built on a Button. For example,
            // FireButton gets a Button, while Bullets gets a Text.
            GameObject control = new GameObject(name, widgets.Length > 0 ? widgets : new[] { typeof(Button) });
            control.transform.SetParent(view, false);
            return control.AddComponent<T>();
        }

        private static T Item<T>(Transform inventory) where T : Component
        {
            // Each item's object is named after its type, for example UsableGrenade.
            T item = new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();
            item.transform.SetParent(inventory, false);
            return item;
        }
    }
}
