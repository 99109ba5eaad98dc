/*
 * Declares a Hittable subtype for bosses with no members of its own.
 */
using Brarorix.Concept.Round.Swarm;

namespace Brarorix.Concept.Round.Boss
{
	public class BossHittable : Hittable
	{
		
	}
}
