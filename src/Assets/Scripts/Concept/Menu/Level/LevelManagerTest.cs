/*
 * Integration tests that load a scene with a mocked level-up view and preference manager, then
 * drive the resolved level manager through AddExp and check both its getters and the fields of the
 * last LevelChangeEvent. The preference mock writes saved values into this class's fields and
 * answers loads with the field values as they were when the mock was set up. So each test sets
 * totalExp and maxLevel before calling MockPreferenceManager, and TearDown puts them back
 * afterwards.
 */
using System;
using System.Collections;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Menu.Level
{
    public class LevelManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "LevelManagerTestScene";
        /// <summary>
        /// Backs the TotalExperience key; Returns(totalExp) copies the value at setup time, so
        /// later saves do not change what a load returns.
        /// </summary>
        private float totalExp;

        private int maxLevel = 1;

        private float progressCheck;
        private int levelCheck;
        private float thresholdCheck;

        [UnityTest]
        public IEnumerator Level_calculation_test()
        {
            ILevelUpView levelUpView = Substitute.For<ILevelUpView>();
            // Registered before LoadScene so the test keeps a handle on the substitute and can
            // later count calls to Open.
            Mocks.Add<ILevelUpView>(levelUpView);

            MockPreferenceManager();
            yield return LoadScene();

            ILevelManager levelManager = context.GetBean<ILevelManager>();

            // The listener copies each event's fields, so the checks below see only the most
            // recent event.
            levelManager.AddListener(new LevelChangeEvent(), levelEvent =>
            {
                levelCheck = levelEvent.Level;
                progressCheck = levelEvent.Progress;
                thresholdCheck = levelEvent.Threshold;
            });

            Assert.That(levelManager.GetLevel(), Is.EqualTo(1));
            Assert.That(levelManager.GetProgress(), Is.EqualTo(0));

            levelManager.AddExp(1);
            Assert.That(progressCheck, Is.EqualTo(1));
            Assert.That(levelCheck, Is.EqualTo(1));
            Assert.That(thresholdCheck, Is.EqualTo(110));

            // 1 + 109 = 110 reaches the first threshold of 110, so the level becomes 2 and
            // progress starts again at 0.
            levelManager.AddExp(109);
            Assert.That(levelManager.GetLevel(), Is.EqualTo(2));
            Assert.That(levelManager.GetProgress(), Is.EqualTo(0));

            levelManager.AddExp(5);
            Assert.That(levelManager.GetLevel(), Is.EqualTo(2));
            Assert.That(levelManager.GetProgress(), Is.EqualTo(5));
            // At level 2 the test expects the threshold to be 121.
            Assert.That(levelManager.GetThreshold(), Is.EqualTo(121));

            Assert.That(progressCheck, Is.EqualTo(5));
            Assert.That(levelCheck, Is.EqualTo(2));
            Assert.That(thresholdCheck, Is.EqualTo(121));

            // Exactly one Open is expected, for the single level-up from 1 to 2.
            levelUpView.Received(1).Open();
            yield return null;
        }

        [UnityTest]
        public IEnumerator Level_Up_invocation_test()
        {
            // Starting with 110 exp and a stored achieved level of 2, loading must give level 2
            // without showing the popup.
            totalExp = 110;
            maxLevel = 2;
            ILevelUpView levelUpView = Substitute.For<ILevelUpView>();
            Mocks.Add<ILevelUpView>(levelUpView);

            MockPreferenceManager();
            yield return LoadScene();
            ILevelManager levelManager = context.GetBean<ILevelManager>();
            Assert.That(levelManager.GetLevel(), Is.EqualTo(2));
            levelUpView.Received(0).Open();
            yield return null;
        }

        private void MockPreferenceManager()
        {
            IPreferenceManager manager = Substitute.For<IPreferenceManager>();
            Mocks.Add<IPreferenceManager>(manager);

            // The second argument of SaveValue (index 1) is copied into the matching field.
            manager.When(x => x.SaveValue(KeysContainer.LevelKeys.TotalExperience, Arg.Any<float>()))
                .Do(info => { totalExp = (float) info[1]; });
            manager.When(x => x.SaveValue(KeysContainer.LevelKeys.AchievedLevel, Arg.Any<int>()))
                .Do(info => { maxLevel = (int) info[1]; });
            manager.LoadValue(KeysContainer.LevelKeys.TotalExperience, Arg.Any<float>()).Returns(totalExp);
            manager.LoadValue(KeysContainer.LevelKeys.AchievedLevel, Arg.Any<int>()).Returns(maxLevel);
        }

        /// <summary>
        /// Resets the fields so that each test starts at level 1 with zero experience.
        /// </summary>
        [TearDown]
        public void ResetValues()
        {
            totalExp = 0;
            maxLevel = 1;
        }
    }
}
