/*
 * Asset that holds the list of item configs and answers lookups with copies, so callers can change
 * what they get back without touching the stored entries.
 */
using System.Collections.Generic;
using UnityEngine;
using Brarorix.Concept.Global.Goods;

namespace Brarorix.Concept.Global.Items
{
	public class ItemDatabase : ScriptableObject
	{
		[SerializeField]
		private List<ItemConfig> items = new List<ItemConfig>();

		/// <summary>
		/// Scans in list order and copies the first entry whose type matches, so any later
		/// duplicate is never returned; returns null when nothing matches.
		/// </summary>
		public ItemConfig GetItemConfig(GoodsType goodType) {
			for(int i = 0; i < items.Count; i++) {
				if (items[i].ItemType == goodType) {
					return new ItemConfig(items[i]);
				}
			}
			return null;
		}

		/// <summary>
		/// Appends a copy of every entry that is not NotUsable, and leaves whatever the list
		/// already held in place.
		/// </summary>
		public void GetConsumableConfigs(ref List<ItemConfig> listToFill) {
			ItemConfig config;
			for(int i = 0; i < items.Count; i++) {
				config = items[i];
				if(config.ItemUsageType != ItemUsageType.NotUsable) {
					listToFill.Add(new ItemConfig(config));
				}
			}
		}
	}
}
