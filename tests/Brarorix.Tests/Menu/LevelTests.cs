/*
 * Checks levelling. The first threshold is 110 and each next one is ten percent higher. Experience
 * past a threshold raises the level, refills energy and grants 4 crystals per level, and the
 * level-up view shows the result. Level and progress are saved and survive a restart without
 * paying again.
 */
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Menu.Energy;
using Brarorix.Concept.Menu.Level;
using NUnit.Framework;

namespace Brarorix.Tests.Menu
{
    public class LevelTests : MenuTest
    {
        [Test]
        public void Experience_past_the_threshold_raises_the_level_restores_energy_grants_crystals_and_shows_it()
        {
            StartInMenu();
            Bean<IEnergyManager>().ChangeEnergy(-4);

            // 150 experience passes the first threshold of 110: level 2, with 40 left over toward
            // the next threshold of 121.
            Do("click LevelManager.AddExp 150");

            Assert.That(Bean<ILevelManager>().GetLevel(), Is.EqualTo(2));
            Assert.That(Bean<IEnergyManager>().EnergyIsFull(), Is.True);
            Assert.That(Bean<IGoodsManager>().Crystalls, Is.EqualTo(4));
            LevelUpView levelUp = Open<LevelUpView>();
            Assert.That(Show(levelUp, "LevelText"), Is.EqualTo("等级 2"));
            // 40 / 121 is about 0.33, shown as 33%.
            Assert.That(Show(levelUp, "ProgressText"), Is.EqualTo("33%"), "40 of the next 121");
            Assert.That(Show(levelUp, "RewardText"), Is.EqualTo("+4"));
            Do("click LevelUpView.OkButtonClick");
            Assert.That(Open<LevelUpView>(), Is.Null);
        }

        [Test]
        public void Each_level_s_threshold_is_a_tenth_higher_and_experience_below_it_raises_nothing()
        {
            StartInMenu();
            ILevelManager level = Bean<ILevelManager>();
            Assert.That(level.GetThreshold(), Is.EqualTo(110f).Within(0.01f));

            // 109 is one short of 110, so the level stays and the progress holds all 109.
            level.AddExp(109);
            Assert.That(level.GetLevel(), Is.EqualTo(1));
            Assert.That(level.GetProgress(), Is.EqualTo(109f));

            // 1 fills level 1's 110, 121 fills level 2's, and 134 passes level 3's 133.1, so the
            // level becomes 4 with a threshold of 133.1 × 1.1 = 146.41.
            level.AddExp(1 + 121 + 134);
            Assert.That(level.GetLevel(), Is.EqualTo(4));
            Assert.That(level.GetThreshold(), Is.EqualTo(146.41f).Within(0.01f));
            // Three new levels at 4 crystals each give 12.
            Assert.That(Bean<IGoodsManager>().Crystalls, Is.EqualTo(12), "each new level grants its crystals");
        }

        [Test]
        public void The_level_is_kept_across_a_restart_and_reached_levels_grant_nothing_again()
        {
            StartInMenu();
            Bean<ILevelManager>().AddExp(150);

            RestartInMenu();

            Assert.That(Bean<ILevelManager>().GetLevel(), Is.EqualTo(2));
            // The 40 left over after level 2 is saved along with the level.
            Assert.That(Bean<ILevelManager>().GetProgress(), Is.EqualTo(40f).Within(0.01f));
            Assert.That(Bean<IGoodsManager>().Crystalls, Is.EqualTo(4));
            // No level-up view after the restart shows the reached level is not replayed.
            Assert.That(Open<LevelUpView>(), Is.Null);
        }

        private static string Show(LevelUpView view, string textField)
        {
            return ((UnityEngine.UI.Text)Brarorix.Host.SceneBuilder.Get(view, textField)).text;
        }
    }
}
