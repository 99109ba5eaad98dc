/*
 * Serializable description of one item: goods type, usage type, name and description, gem and gold
 * prices, shop and play models, sprites, animation clip and use cooldown. Besides the default and
 * type-only constructors there is a copy constructor, which lookups use to hand out copies.
 */
using System;
using UnityEngine;
using Brarorix.Concept.Global.Goods;

namespace Brarorix.Concept.Global.Items
{
	[Serializable]
	public class ItemConfig
	{
		public GoodsType ItemType;
		public ItemUsageType ItemUsageType;
		/// <summary>
		/// Name and Description start as empty strings rather than null.
		/// </summary>
		public string Name = string.Empty;
		[TextArea]
		public string Description = string.Empty;
		public int GemPrice;
		public int GoldPrice;
		public GameObject ShopModel;
		public GameObject PlayModel;
		public Sprite Icon;
		public Sprite GameplaySprite;
		public AnimationClip Animation;
		/// <summary>
		/// Keeps 5 seconds unless set, including under both type-only constructors.
		/// </summary>
		public float UsingCooldown = 5.0f;

		public ItemConfig()
		{
			ItemType = GoodsType.None;
		}

		public ItemConfig(GoodsType goodType)
		{
			ItemType = goodType;
		}

		/// <summary>
		/// The copy is shallow: the models, sprites and clip still point at the same Unity objects,
		/// and only the field slots are new.
		/// </summary>
		public ItemConfig(ItemConfig cloneConfig)
		{
			ItemType = cloneConfig.ItemType;
			ItemUsageType = cloneConfig.ItemUsageType;
			Name = cloneConfig.Name;
			Description = cloneConfig.Description;
			GemPrice = cloneConfig.GemPrice;
			GoldPrice = cloneConfig.GoldPrice;
			ShopModel = cloneConfig.ShopModel;
			PlayModel = cloneConfig.PlayModel;
			Icon = cloneConfig.Icon;
			GameplaySprite = cloneConfig.GameplaySprite;
			Animation = cloneConfig.Animation;
			UsingCooldown = cloneConfig.UsingCooldown;
		}
	}
}
