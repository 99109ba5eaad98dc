/*
 * Declares ability kinds, a controller told when a BaseAbility ends, and the ability bean that
 * starts abilities, reports availability and a Vector2 cooldown.
 */
using UnityEngine;

using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.SuperAbilities
{
    public enum AbilityType
    {
        ShootArea = 0,
    }

    public interface IAbilityController
    {
        void OnEndAbility(BaseAbility ability);
    }

    public interface IAbilityManager: IBean
    {
        void StartAbility(AbilityType abilityType);
        Vector2 GetAblityCooldown(AbilityType abilityType);
        bool AbilityIsAvailable(AbilityType abilityType);
        bool AvailableToShoot();
    }
}
