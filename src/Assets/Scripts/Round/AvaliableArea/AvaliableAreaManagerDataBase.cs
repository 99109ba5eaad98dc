/*
 * Holds the asset data the area manager reads: a wall prefab for each wall type and the prefab for
 * the next-point marker.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.AvaliableArea
{
	public class AvaliableAreaManagerDataBase : ScriptableObject
	{
		public InvisibleWallObject[] InvisibleWallObjects;
		public GameObject NextPointEffectPrefab;
	}
}
