/*
 * Scene references for the pick-up tests: the spawned object and the drop point.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.PickUp.Test
{
	public class PickUpTestContent : MonoBehaviour
	{
		public BasePickUpObject SmollMoneyPickUpObject;
		
		public Transform DropPoint;
	}
}
