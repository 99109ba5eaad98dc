/*
 * ScriptableObject that keeps one MobStats entry per name in SelectiveStringTagsContainer.MobNames
 * and hands out copies by name. Each time it is enabled it rebuilds its serialized list in that
 * name order.
 */
using System.Collections.Generic;
using Brarorix.Concept.Round.PickUp;
using UnityEngine;
using UnityEngine.Serialization;

namespace Brarorix.Concept.Global.MobsData
{
    public class MobDatabase : ScriptableObject
    {
        [SerializeField]
        private List<MobStats> mobs = new List<MobStats>();
        /// <summary>
        /// Not serialized; OnEnable fills it through AddMob, mapping each mob name to its index in
        /// mobs.
        /// </summary>
        private Dictionary<string, int> mobIndexMap = new Dictionary<string, int>();

        public MobStats GetMobStats(string mobName)
        {
            // Returns a copy, so callers can change the stats without touching the asset. An
            // unknown name throws from the dictionary indexer.
            return new MobStats(mobs[mobIndexMap[mobName]]);
        }

        void OnEnable()
        {
            List<MobStats> tmp = new List<MobStats>();
            mobIndexMap.Clear();

            // Example: names {A, B} with stored [B, C] become [A with defaults, B] and map {A:0,
            // B:1}; C is dropped.
            foreach (var tag in SelectiveStringTagsContainer.MobNames)
            {
                int id = -1;
                for (int i = 0; i < mobs.Count; i++)
                {
                    if (mobs[i].MobName.Equals(tag))
                    {
                        id = i;
                        break;
                    }
                }
                if (id >= 0)
                {
                    AddMob(mobs[id], tmp);
                }
                else
                {
                    AddMob(new MobStats(tag), tmp);
                }
            }
            mobs = tmp;
        }

        /// <summary>
        /// A repeated name is skipped, so the first entry wins. The stored index is a position in
        /// mobsList, which lines up with mobs once OnEnable assigns tmp to it.
        /// </summary>
        void AddMob(MobStats newMobStats, List<MobStats> mobsList = null)
        {
            if (mobsList == null)
            {
                mobsList = mobs;
            }
            if (!mobIndexMap.ContainsKey(newMobStats.MobName))
            {
                mobIndexMap.Add(newMobStats.MobName, mobsList.Count);
                mobsList.Add(newMobStats);
            }
        }
    }
}
