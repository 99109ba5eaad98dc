/*
 * Invisible wall kinds Empty and Dark, valued 0 and 1.
 */
namespace Brarorix.Concept.Round.AvaliableArea
{
	public enum InvisibleWallType
	{
		Empty   = 000,
		Dark    = 001
	}
}
