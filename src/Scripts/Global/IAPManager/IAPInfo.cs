/*
 * Wraps one SingleIAP catalogue entry with runtime state. The read-only properties pass straight
 * through to the wrapped entry, while ExpireTime, Price and Avaliable are mutable fields set by
 * callers. IAPManager rewrites Avaliable on each UpdateInApps and sets ExpireTime when a level
 * reward opens.
 */
using System;
using UnityEngine;

namespace Brarorix.Concept.Global.IAPManager
{
	public class IAPInfo
	{
		#region Variables

		/// <summary>
		/// Holds a reference to the catalogue entry, so edits to that SingleIAP show through these
		/// properties.
		/// </summary>
		readonly SingleIAP singleIap;

		public string Id
		{
			get { return singleIap.Id; }
		}

		public Sprite ContentSprite
		{
			get { return singleIap.ContentSprite;}
		}

		public SpecialOfferType SpecialOfferType
		{
			get { return singleIap.SpecialOffer;}
		}

		public string SpecialOfferText
		{
			get { return singleIap.SpecialOfferText; }
		}

		public bool IsRecommend
		{
			get { return singleIap.IsRecommend;}
		}

		public IAPGroupType GroupType
		{
			get { return singleIap.GroupType; }
		}

		public string RequiredIap
		{
			get { return singleIap.RequiredIAP;}
		}

		public int RequiredRoundId
		{
			get { return singleIap.RequiredRoundId; }
		}

		public float AvailableTime
		{
			get { return singleIap.AvailableTime; }
		}

		public float Weight
		{
			get { return singleIap.Weight; }
		}

		/// <summary>
		/// Stays at DateTime.MaxValue until MissionCompleted assigns the current time plus
		/// AvailableTime seconds.
		/// </summary>
		public DateTime ExpireTime = DateTime.MaxValue;

		public string Price;

		public bool Avaliable;
		#endregion

		public IAPInfo(SingleIAP iap)
		{
			singleIap = iap;
		}
	}
}
