/*
 * Asset that lists crate configurations and finds one by crate type.
 */
using Brarorix.Concept.Global.Goods;
using UnityEngine;

namespace Brarorix.Concept.Menu.Crate
{
    public class CrateDatabase : ScriptableObject
    {
        public CrateConfig[] Crates;

        /// <summary>
        /// Returns the first config with the matching type, or null when there is none.
        /// </summary>
        public CrateConfig GetCrateConfigByType(GoodsType type)
        {
            for (int i = 0; i < Crates.Length; i++)
            {
                CrateConfig currentConfig = Crates[i];

                if (currentConfig.CrateType == type)
                    return currentConfig;
            }
            return null;
        }
    }
}
