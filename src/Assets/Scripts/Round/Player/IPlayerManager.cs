/*
 * Declares player animation states, an IK callback contract, and the player manager bean, which is
 * an event controller for PlayerHPChangedEvent. Callers query life, HP, move state and position,
 * apply damage at a hit point or healing, and set the weapon or invincibility. They also read
 * muzzle, chest and hand points for aiming, and steer movement along a route, toward a custom
 * target or in a look direction, besides shooting, reloading and item-use animations.
 */
using UnityEngine;

using Brarorix.Concept.Common;
using Brarorix.Concept.Round.MovementAssistant;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Injectro.Core;
using Brarorix.Concept.Global.Goods;

namespace Brarorix.Concept.Round.Player
{
    public enum PlayerAnimationState
    {
        Idle,
        Shoot,
        Recharge
    }

    public interface IIKReactable
    {
        /// <summary>
        /// Matches the signature of Unity's MonoBehaviour.OnAnimatorIK message, which passes the
        /// layer index of the IK pass.
        /// </summary>
        void OnAnimatorIK(int layerIndex);
    }

    public interface IPlayerManager : IBean, IEventController<PlayerHPChangedEvent>
    {
        bool IsPlayerAlive();

        bool AvaibleToShoot();

        float GetCurrentPlayerHP();
        float GetMaxPlayerHP();

        MoveState GetMoveState();

        Vector3 GetCurrentPlayerPosition();

        void HitPlayer(float damage, Vector3 hitPoint);
        void HealPlayer(float amount);

        void SetWeapon(WeaponConfig weaponObj);
        void SetInvincible(bool isInvincible);

        Vector3 GetMuzzlePoint();
        Transform GetMuzzleTransform();
        Transform GetChestTransform();
        Vector3 GetProjectionMuzzlePoint();
        Vector3 GetHandPosition();

        void MoveOnRoute(Transform[] route);

        void SetCustomTarget(Vector3 target);

        void SetPlayerLookAtDirection(Vector3 direction);

        void PlayerShoot(Vector3 hitPosition);
        void PlayerReload();

        void ResetCameraFollow();

        void PlayItemUsingAnimation(GoodsType itemType);
        void ResetRotation(Quaternion rotation);
    }
}
