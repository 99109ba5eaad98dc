/*
 * Kinds of owned goods, from currencies and consumables to weapon and upgrade collections. Values
 * step by 100, and None is 0, so it is the default.
 */
namespace Brarorix.Concept.Global.Goods
{
    public enum GoodsType
    {
        None = 0,
        Money = 100,
        Crystalls = 200,
        HealthPacks = 300,
        BronzeCrate= 400,
        SilverCrate = 500,
        GoldCrate = 600,
        EquipedConsumables = 700,
        BoughtUpgrades = 800,
        EquipedWeapons = 900,
        BoughtWeapons = 1000,
        
        AmmoBag = 1100,
        Grenades = 1200,
        SmallBattery = 1300,
        BigBattery = 1400,
        Adrenalin = 1500,
        QuadDamage  = 1600
        
    }    
}
