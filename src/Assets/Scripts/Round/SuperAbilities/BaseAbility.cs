/*
 * Holds one ability's state and timing: a running flag and the time of its last init or start,
 * from which cooldown progress and availability are computed. Subclasses extend the start,
 * per-frame and end hooks, and EndAbility clears the flag and reports back to the controller given
 * at init.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.SuperAbilities
{
    public class BaseAbility : MonoBehaviour
    {
        /// <summary>
        /// Set at init and at each start; both cooldown checks measure from it.
        /// </summary>
        protected float AbilityStartTime;
        
        [SerializeField] private AbilityType abilityType;
        [SerializeField] private float cooldown = 20;

        private bool isAbilityProceed;
        private IAbilityController controller;

        public bool IsAbilityProceed()
        {
            return isAbilityProceed;
        }

        public AbilityType GetAbilityType()
        {
            return abilityType;
        }

        public virtual bool IsAvailableToUse()
        {
            return !isAbilityProceed && IsEndCoolDown();
        }

        public virtual void InitAbility(IAbilityController abilityController, InjectroContext context)
        {
            controller = abilityController;
            isAbilityProceed = false;
            AbilityStartTime = Time.time;
        }

        public virtual void StartAbility()
        {
            isAbilityProceed = true;
            AbilityStartTime = Time.time;
        }

        public virtual void ProceedUpdate()
        {
            
        }

        /// <summary>
        /// Without this call the ability stays in the manager's running list, and IsAvailableToUse
        /// keeps returning false.
        /// </summary>
        public virtual void EndAbility()
        {
            isAbilityProceed = false;
            controller.OnEndAbility(this);
        }

        public Vector2 GetCooldown()
        {
            return new Vector2(Mathf.Clamp(Time.time - AbilityStartTime, 0, cooldown), cooldown);
        }

        public virtual bool AvailableToShoot()
        {
            return true;
        }
        
        private bool IsEndCoolDown()
        {
            // Unclamped, so it turns true at the same moment GetCooldown reaches x == y; for
            // example, with a cooldown of 20 and a start at 100 s, this is true from 120 s.
            return Time.time - AbilityStartTime >= cooldown;
        }
    }
}
