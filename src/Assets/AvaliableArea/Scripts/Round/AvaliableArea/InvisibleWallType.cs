namespace Brarorix.Concept.Round.AvaliableArea
{
	public enum InvisibleWallType
	{
		Empty,
		Dark
	}
}
