/*
 * Editor-created asset holding the simulator's tuning, read by PlayerControllSimulator.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Player.PlayerControllSimulator
{
	[CreateAssetMenu(fileName = "PlayerControllSimulatorSettings", menuName = "PlayerControllSimulatorSettings", order = 1)]
	public class PlayerControllSimulatorSettings : ScriptableObject
	{
		public int PreferredWeaponId;
		public float AccuracyOfFire;
		public float HeadShotProbability;
		public float ShootDistance;
		/// <summary>
		/// x and y are the minimum and maximum seconds between shots.
		/// </summary>
		public Vector2 ShootMinMaxDelay;
	}
}
