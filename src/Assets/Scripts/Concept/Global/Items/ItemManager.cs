/*
 * Puts a serialized ItemDatabase behind IItemManager and passes lookups through to it.
 * PostResolved throws when no database is assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Items
{
	[Singleton]
	public class ItemManager : MonoBehaviour, IItemManager, IPostResolved
	{
		[SerializeField]
		private ItemDatabase database;

		/// <summary>
		/// Returns null when no database is set instead of throwing.
		/// </summary>
		public ItemConfig GetItemConfig(GoodsType goodType) {
			if (database == null)
				return null;

			return database.GetItemConfig(goodType);
		}

		/// <summary>
		/// Has no null check and depends on PostResolved having already rejected a missing
		/// database.
		/// </summary>
		public void GetConsumableConfigs(ref List<ItemConfig> listToFill) {
			database.GetConsumableConfigs(ref listToFill);
		}

		public void PostResolved()
		{
			if (database == null)
				throw new Exception("Item database not found!");
		}
	}
}
