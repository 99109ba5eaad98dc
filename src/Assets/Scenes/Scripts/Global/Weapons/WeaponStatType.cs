/*
 * Weapon stat kinds with explicit values 0 to 6, in declaration order.
 */
namespace Brarorix.Concept.Global.Weapons
{
	public enum WeaponStatType
	{
		Power = 000,
		Damage = 001,
		FireRate = 002,
		Stability = 003,
		CartrigeClipSize = 004,
		ReloadSpeed = 005,
		Range = 006
	}
}
