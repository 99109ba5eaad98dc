/*
 * Holds the in-app purchase catalogue as a ScriptableObject asset: each SingleIAP entry describes
 * one offer, the tab it appears on, its GroupType availability rule and its IAPReward items.
 * IAPManager reads the list in PostResolved and looks entries up by Id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Brarorix.Concept.Global.Goods;

namespace Brarorix.Concept.Global.IAPManager
{
	[System.Serializable]
	public class SingleIAP
	{
		public string Id;
		public Sprite ContentSprite;
		public IAPViewTab VewTab;
		public IAPGroupType GroupType;
		public SpecialOfferType SpecialOffer;
		public string SpecialOfferText;
		public bool IsRecommend;
		public float AvailableTime;
		public int RequiredRoundId;
		public string RequiredIAP;
		public float Weight;
		public List<IAPReward> RewardList;
		public string AnalyticId;
	}

	[System.Serializable]
	public class IAPReward
	{
		public GoodsType RewardType;
		public int RewardCountOrId;
	}

	public class IAPDatabase : ScriptableObject
	{
		public List<SingleIAP>  IAPList;


		public IList<SingleIAP>  GetInAppDatabase()
		{
			return IAPList;
		}

		public SingleIAP  GetIAPById(string bundle)
		{
			// Linear scan that returns the first matching entry or null; with duplicate Ids the
			// earliest one wins.
			return IAPList.FirstOrDefault(i => i.Id == bundle);
		}
	}
}
