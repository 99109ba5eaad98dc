/*
 * Checks that the menu's cheat buttons add gold and gems, read back through the goods manager.
 */
using Brarorix.Concept.Global.Goods;
using NUnit.Framework;

namespace Brarorix.Tests.Menu
{
    public class CheatsTests : MenuTest
    {
        [Test]
        public void The_cheats_add_gold_and_gems()
        {
            StartInMenu();

            Do("click SimpleCheats.AddGold");
            Do("click SimpleCheats.AddGems");

            // 101000 is the 1000 gold a menu start holds plus what AddGold adds; gems start at
            // zero, so 10000 comes entirely from AddGems.
            Assert.That(Bean<IGoodsManager>().Money, Is.EqualTo(101000));
            Assert.That(Bean<IGoodsManager>().Crystalls, Is.EqualTo(10000));
        }
    }
}
