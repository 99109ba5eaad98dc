/*
 * Empty component that can serve only as a marker on a GameObject.
 */
using UnityEngine;


namespace Brarorix.Concept.Round.Player
{
	public class WeaponPlacehodler : MonoBehaviour 
	{
		
	}
	
}
