/*
 * Holds the changing data of one swarm enemy: its scene object, hit components, animator wrapper,
 * renderers, health and timers. The state timers start at -1, and CurrentSectorInfo starts with ID
 * -1.
 */
using System.Collections.Generic;
using Brarorix.Concept.Global.MobsData;
using UnityEngine;

namespace Brarorix.Concept.Round.Swarm
{
    public class EnemyContainer
    {
        public MobStats Stats;
        public GameObject InitedObject;
        public SwarmHittable[] HittableComponents;
        public EnemyAnimatorController AnimatorController;
        public Renderer[] Renderers;

        public float CurrentHP;
        public float MaxHP;
        public float Damage;
        public bool IsDead;
        public float RendersEnableTimer;
        public string EnemyType;
        public Vector3 LastDirection;
        public SectorInfo CurrentSectorInfo = new SectorInfo {ID = -1};
        public List<SectorInfo> AroundSectorsInfo = new List<SectorInfo>();
        public float SetDirectionTime = -1;
        public float EnterInCloseStateTime = -1;
        public float EnterInDeadStateTime = -1;
        public float DeadAnimationLength = -1;
        public BonesHelper BonesHelper;
        public int MoveSoundId;

        public Vector3 Position
        {
            get => InitedObject.transform.position;

            set => InitedObject.transform.position = value;
        }

        /// <summary>
        /// The ID is read from the first hittable, so HittableComponents must not be empty.
        /// </summary>
        public int ID => HittableComponents[0].EnemyID;

        /// <summary>
        /// An even ID gives a right-handed enemy, so ID 4 is right-handed and ID 7 is not.
        /// </summary>
        public bool IsRightHander => ID % 2 == 0;
    }
}
