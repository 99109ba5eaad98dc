/*
 * Serializable settings for one mob: display model, death model prefabs, pickup drop, and numeric
 * combat and movement values. Defaults are 100 for MaxHealth and 1 for every other value.
 * MobDatabase uses the copy constructor to hand out separate instances.
 */
using System.Collections.Generic;
using Brarorix.Concept.Round.PickUp;
using UnityEngine;

namespace Brarorix.Concept.Global.MobsData
{

    [System.Serializable]
    public class MobStats
    {
        [SelectiveString("MobNames")]
        public string MobName;
        public GameObject ModelPrefab;
        public List<GameObject> DieModelPrefabList;
        public PickUpStuff PickUpStuff;
        public float MaxHealth = 100;
        public float MovementSpeed = 1;
        public float MovementAnimationSpeed = 1;
        public float Radius = 1f;
        public float AttackSpeed = 1;
        public float AttackRange = 1f;
        public float AttackDamage = 1;
        public float Reward = 1;

        public MobStats()
        {
            // An entry left with this name survives MobDatabase.OnEnable only if "Mob" is one of
            // the registered names.
            MobName = "Mob";
        }

        public MobStats(string mobName)
        {
            MobName = mobName;
        }

        public MobStats(MobStats cloneStats)
        {
            MobName = cloneStats.MobName;
            ModelPrefab = cloneStats.ModelPrefab;
            MaxHealth = cloneStats.MaxHealth;
            MovementSpeed = cloneStats.MovementSpeed;
            MovementAnimationSpeed = cloneStats.MovementAnimationSpeed;
            Radius = cloneStats.Radius;
            AttackSpeed = cloneStats.AttackSpeed;
            AttackRange = cloneStats.AttackRange;
            AttackDamage = cloneStats.AttackDamage;
            Reward = cloneStats.Reward;
            // The copy gets a new list holding the same prefab references, so adding or removing
            // entries leaves the source list unchanged. A null source list gives an empty one.
            // ModelPrefab and PickUpStuff are assigned directly.
            DieModelPrefabList = new List<GameObject>();
            PickUpStuff = cloneStats.PickUpStuff;
            if (cloneStats.DieModelPrefabList != null)
                cloneStats.DieModelPrefabList.ForEach(i => DieModelPrefabList.Add(i));
        }
    }
}
