/*
 * Manages the round's super abilities. After injection it builds a lookup from ability type to
 * ability out of the serialized array, then binds input events to starting abilities. A started
 * ability is tracked in two lists, one for running abilities and one for cooldowns. Each frame,
 * Update ticks the running abilities and pushes cooldown progress to the game UI until the
 * cooldown completes. An ability leaves the running list when it calls back OnEndAbility. While
 * any running ability refuses, AvailableToShoot reports false.
 */
using System.Collections.Generic;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.Input;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.SuperAbilities
{
    [Singleton]
    [PostResolveDependency]
    public class AbilityManager : MonoBehaviour, IAbilityManager, IAbilityController, IPostResolved, IBean
    {
        [Inject] private IInputManager inputManager;
        [Inject] private IAnalyticsManager analyticsManager;
        [Inject] private InjectroContext context;
        [Inject] private IGameUIController gameUiController;
        
        [SerializeField] private BaseAbility[] abilities;
        
        private readonly Dictionary<AbilityType, BaseAbility> abilitiesByType = new Dictionary<AbilityType, BaseAbility>();
        
        /// <summary>
        /// Keyed by input type and valued by ability type; the single entry binds the first
        /// ability-use input to ShootArea.
        /// </summary>
        private readonly Dictionary<InputType, AbilityType> inputTypeByAbilityType = 
            new Dictionary<InputType, AbilityType>()
            {
                { InputType.UseAblity1, AbilityType.ShootArea }
            };
        
        private readonly List<BaseAbility> proceedAbilities = new List<BaseAbility>();
        private readonly List<BaseAbility> abilitiesInCooldown = new List<BaseAbility>();
        
        /// <summary>
        /// Runs once injection is done, so the UI controller and input manager are set; the lookup
        /// is built before input can start any ability.
        /// </summary>
        public void PostResolved()
        {
            InitAbilitiesByType();
            SubscribeToInputEvents();
        }

        public void StartAbility(AbilityType abilityType)
        {
            BaseAbility ability = GetAbilityByType(abilityType);
            
            // An ability that is still running, or whose cooldown has not elapsed, is ignored, so
            // repeated presses do nothing.
            if(!ability.IsAvailableToUse()) return;
            
            proceedAbilities.Add(ability);
            abilitiesInCooldown.Add(ability);
            ability.StartAbility();
            
            analyticsManager.SendEvent(AnalyticsEventType.AbilityUse);
            
            // Replaces the ability button with the cooldown slider; CooldownUpdate swaps it back
            // when the cooldown completes.
            gameUiController.SwithAblityButtonToCooldownSlider(false);
        }

        public void OnEndAbility(BaseAbility ability)
        {
            proceedAbilities.Remove(ability);
        }

        public Vector2 GetAblityCooldown(AbilityType abilityType)
        {
            return GetAbilityByType(abilityType).GetCooldown();
        }

        public bool AbilityIsAvailable(AbilityType abilityType)
        {
            return GetAbilityByType(abilityType).IsAvailableToUse();
        }

        public bool AvailableToShoot()
        {
            // True when nothing is running; otherwise every running ability must allow shooting.
            if (proceedAbilities.Count > 0)
            {
                foreach (var ability in proceedAbilities)
                {
                    if (!ability.AvailableToShoot())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private void Update()
        {
            ProceedUpdate();
            CooldownUpdate();
        }

        private void ProceedUpdate()
        {
            if(proceedAbilities.Count <= 0) return;

            for (int i = 0; i < proceedAbilities.Count; i++)
            {
                proceedAbilities[i].ProceedUpdate();
            }
        }
        
        private void CooldownUpdate()
        {
            if(abilitiesInCooldown.Count == 0) return;

            for (int i = 0; i < abilitiesInCooldown.Count; i++)
            {
                // x is the seconds since the last start, clamped to the cooldown, and y is the
                // full cooldown; with a cooldown of 20 and 5 s elapsed this is (5, 20).
                var coolDown = abilitiesInCooldown[i].GetCooldown();
                
                gameUiController.SetAbilityCoolDown(coolDown);
                
                // The clamp makes x equal y exactly once the elapsed time reaches the cooldown,
                // which ends the cooldown and restores the button.
                if (coolDown.x >= coolDown.y)
                {
                    abilitiesInCooldown.RemoveAt(i);
                    gameUiController.SwithAblityButtonToCooldownSlider(true);
                }
            }
        }

        private BaseAbility GetAbilityByType(AbilityType abilityType)
        {
            if (abilitiesByType.TryGetValue(abilityType, out var baseAbility))
            {
                return baseAbility;
            }
            
            Debug.LogError($"Type: {abilityType}" + "not exist in abilitiesByType");
            return null;
        }

        private void InitAbilitiesByType()
        {
            // Starts on the slider because every ability joins the cooldown list below with its
            // start time set at init, so it waits a full cooldown before its first use.
            gameUiController.SwithAblityButtonToCooldownSlider(false);
            
            abilitiesByType.Clear();
            
            foreach (var ability in abilities)
            {
                var type = ability.GetAbilityType();
                
                // A duplicate type logs an error and stops registration, so that ability and all
                // later ones never reach the lookup or the cooldown list.
                if (abilitiesByType.ContainsKey(type))
                {
                    Debug.LogError($"Type: {type}" + "exist in abilitiesByType");
                    return;
                }
                
                abilitiesByType.Add(type, ability);
                ability.InitAbility(this, context);
                abilitiesInCooldown.Add(ability);
            }

        }

        private void SubscribeToInputEvents()
        {
            foreach (var inputType in inputTypeByAbilityType.Keys)
            {
                InputType localInputType = inputType;

                inputManager.SubscribeToInputEvent(inputType, f =>
                {
                    // Negative input values are ignored; zero or any positive value starts the
                    // bound ability.
                    if(f < 0) return;
                    StartAbility(inputTypeByAbilityType[localInputType]);
                });
            }
        }
    }
}
