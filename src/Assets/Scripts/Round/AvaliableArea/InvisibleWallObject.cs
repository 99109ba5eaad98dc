/*
 * Pairs a wall type with its prefab; [Serializable] lets the database array be edited in the
 * inspector.
 */
using System;
using UnityEngine;

namespace Brarorix.Concept.Round.AvaliableArea
{
	[Serializable]
	public class InvisibleWallObject 
	{
		public InvisibleWallType Type;
		public GameObject InvisibleWallPrefab;
	}
}
