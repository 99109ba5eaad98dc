/*
 * Declares the event BossManager raises after each hit on the current boss; it adds no members.
 */
using Brarorix.Concept.Common;

namespace Brarorix.Concept.Round.Boss
{
	public class BossHPChangedEvent : BaseEvent
	{
		
	}
}
