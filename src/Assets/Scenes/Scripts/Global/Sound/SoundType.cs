/*
 * Collects the sound keys the game refers to as string constants, each a two-part key of the form
 * group/name, so callers name a sound through a constant rather than a literal. The group part
 * does not always match the comment heading it sits under; the constants under Player, for
 * example, use the Move, Hit, Player and Weapon groups.
 */
namespace Brarorix.Concept.Global.Sound
{
	/// <summary>
	/// Being const, each value is copied into any code that reads it when that code is compiled, so
	/// a changed value reaches other code only after that code is rebuilt.
	/// </summary>
	public static class SoundType
	{
		//Weapon
		public const string BulletHit = "Hit/BulletHit";
		public const string MeeleHit = "Hit/MeeleHit";
		public const string Recharge = "Weapon/Recharge";
		public const string WeaponChange = "Weapon/Change";
		public const string ShootM4 = "Weapon/ShootM4";
		public const string ShootPistolSmall = "Weapon/ShootPistolSmall";
		public const string ShootPistolBig = "Weapon/ShootPistolBig";
		public const string ShootPistAutoSmall = "Weapon/ShootPistAutoSmall";
		public const string ShootPistAutoBig = "Weapon/ShootPistAutoBig";
		public const string ShootAuto = "Weapon/ShootAuto";
		public const string ShootBullets = "Weapon/ShootBullets";
		public const string ShootShortgun = "Weapon/ShootShortgun";

        //Player
        public const string MovePlayer = "Move/Player";
        public const string HitPlayer = "Hit/Player";
        public const string HitEnemy = "Hit/Enemy";
        public const string HitPlayerVocal = "Hit/PlayerVocal";

        public const string PlayerLowHpBreathing = "Player/LowHpBreathing";
        public const string PlayerDying = "Player/Dying";
        public const string PlayerLowHpPulse = "Player/LowHpPulse";

        /// <summary>
        /// Belongs to the Weapon group by its value, though it is declared among the player
        /// constants.
        /// </summary>
        public const string ShootVector = "Weapon/ShootVector";

        //UI
        public const string ButtonClick = "UI/ButtonClick";
        public const string BattaryUse = "UI/BattaryUse";
        public const string LevelStart = "UI/LevelStart"; 
        public const string ListSelect = "UI/ListSelect";
        public const string MenuTabSelect = "UI/MenuTabSelect";
        public const string YesClick = "UI/YesClick";
        public const string NoClick = "UI/NoClick";
        public const string ScrollbarUpdate = "UI/ScrollbarUpdate";
        public const string Upgrade = "UI/Upgrade";

        //Music
        public const string MenuMusic = "Music/MenuMusic";

        //Item
        public const string GrenadeExplosion = "Item/Grenade";
        public const string AmmoBag = "Item/AmmoBag";
        public const string Adrenalin = "Item/Adrenalin";
        public const string HealthPack = "Item/HealthPack";

        //Enemy
        public const string MoveEnemy = "Move/Enemy";
        public const string EnemyAttack = "Enemy/Attack";
        public const string EnemyDying = "Enemy/Dying";
        public const string EnemyVocal = "Enemy/Vocal";

        //Event
        public const string EventLevelEnd = "Event/LevelEnd";


        //Background
        public const string MusicBackgound = "Music/Backgound";

        /// <summary>
        /// The only constant in the SpawnFx group.
        /// </summary>
        public const string SpawnFx = "SpawnFx/Simple";

        public const string CollectCoin = "PickUp/CollectCoin";
        public const string ThrowCoin = "PickUp/ThrowCoin";
    }
}
