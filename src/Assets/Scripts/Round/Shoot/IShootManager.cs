/*
 * Declares the shoot bean: weapon-change notice, damage multiplier get and set, the shoot layer
 * mask, and auto-attack toggling.
 */
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Shoot
{
    public interface IShootManager : IBean
    {
        void WeaponChanged();
        void SetDamageMultiplier(float newMultiplier);
        float GetDamageMultiplier();
        LayerMask GetShootLayerMaslk();
        void SetAutoAttackState(bool isEnable);
    }
}
