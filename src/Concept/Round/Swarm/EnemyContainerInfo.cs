/*
 * Copies an enemy's position, health and collider positions into a read-only value. The default
 * struct has IsExist false.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Swarm
{
    public struct EnemyContainerInfo
    {
        public readonly bool IsExist;
        public readonly Vector3 Position;
        public readonly float CurrentHP;
        public readonly Vector3 HeadColliderPosition;
        public readonly Vector3 BodyColliderPosition;

        public EnemyContainerInfo(EnemyContainer container)
        {
            IsExist = true;
            Position = container.Position;
            CurrentHP = container.CurrentHP;
            // Both collider positions fall back to the enemy's position when it has no hittable of
            // that kind. With several of one kind, the last one wins, and every type other than
            // Head counts as body.
            HeadColliderPosition = Position;
            BodyColliderPosition = Position;
            foreach (SwarmHittable hittable in container.HittableComponents)
            {
                if (hittable.HittableType == HittableType.Head)
                {
                    HeadColliderPosition = hittable.transform.position;
                }
                else
                {
                    BodyColliderPosition = hittable.transform.position;
                }
            }
        }
    }
}
