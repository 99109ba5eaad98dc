/*
 * Weapon upgrade kinds, numbered 0 to 5 in declaration order.
 */
namespace Brarorix.Concept.Global.Weapons
{
	public enum WeaponUpgradeType
	{
		Stock = 000,
		Muzzle = 001,
		Bullet = 002,
		Body = 003,
		Scope = 004,
		Clip = 005
	}
}
