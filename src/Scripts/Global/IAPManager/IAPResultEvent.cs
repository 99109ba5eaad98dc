/*
 * Carries a purchase outcome: a success flag and a list of rewards.
 */
using Brarorix.Concept.Common;
using System.Collections.Generic;

namespace Brarorix.Concept.Global.IAPManager
{
	public class IAPResultEvent : BaseEvent
	{
		public List<IAPReward>  RewardList;
		public bool Success;
	}
}
