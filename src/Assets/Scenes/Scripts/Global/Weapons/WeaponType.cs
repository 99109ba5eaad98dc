/*
 * Weapon categories, numbered 0 to 300 in steps of 100.
 */
namespace Brarorix.Concept.Global.Weapons
{
	public enum WeaponType
	{
		Pistol = 000,
		Rifle = 100,
		ShotGun = 200,
		Special = 300
	}
}
