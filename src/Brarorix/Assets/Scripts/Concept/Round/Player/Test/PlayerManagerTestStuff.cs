/*
 * Holds the scene references that the player tests look up with FindObjectOfType, plus a trigger
 * component that records whether any collider has entered it.
 */
using Brarorix.Concept.Global.Weapons;
using UnityEngine;

namespace Brarorix.Concept.Round.Player.Test
{
	public class PlayerManagerTestStuff : MonoBehaviour 
	{
		public GameObject ScenePlayer;
		public GameObject SceneRagdoll;

		public WeaponConfig SceneWeapon1;
		public WeaponConfig SceneWeapon2;

		public Transform SceneStartPoint;
		public Transform[] RouteOne;
		public Transform[] RouteTwo;

	}
	
	public class TestTrigger : MonoBehaviour
	{
		/// <summary>
		/// Once set, the flag stays true; nothing in this component clears it.
		/// </summary>
		public bool TriggerChecked = false;
		
		void OnTriggerEnter(Collider other) 
		{
			TriggerChecked = true;
		} 
	}
	
	
}
