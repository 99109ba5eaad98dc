/*
 * Play-mode tests that load the energy test scene, take IEnergyManager from the injection context,
 * and check the cap, clamping and timed refill. The preference and time managers are set up with
 * NSubstitute, so saved values and the current time stay under test control.
 */
using System;
using System.Collections;
using Brarorix.Concept.Common.TestHelpers;
using static Brarorix.Concept.Global.KeysContainer;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using NSubstitute;
using NUnit.Framework;
using Brarorix.Injectro.Test.Integration;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Menu.Energy.Test
{
    public class EnergyManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName
        {
            get { return "EnergyManagerTestScene"; }
        }

        [UnityTest]
        public IEnumerator Increase_Max_Energy()
        {
            IPreferenceManager preferenceManager = TestUtils.Mock<IPreferenceManager>();
            // Returns whatever default the manager passes in, so the count starts at the standard
            // cap of 10.
            preferenceManager.LoadValue(EnergyKeys.EnergyCountKey, Arg.Any<int>()).Returns(info => (int)info[1]);
            
            yield return LoadScene();
            
            var energyManager = context.GetBean<IEnergyManager>();
            Assert.That(energyManager.GetEnergyCount(), Is.EqualTo(10));
            
            energyManager.IncreaseMaxEnergy();
            energyManager.RestoreEnergy();
            Assert.That(energyManager.GetEnergyCount(), Is.EqualTo(12));
            
            preferenceManager.LoadValue(EnergyKeys.EnergyIncreasedKey, Arg.Any<bool>()).Returns(true);

            yield return LoadScene();
            
            energyManager = context.GetBean<IEnergyManager>();
            // After the reload with the increase flag set, the count is still the default of 10.
            // Restoring now reaches 12, because the cap comes from the flag.
            Assert.That(energyManager.GetEnergyCount(), Is.EqualTo(10));
            
            energyManager.RestoreEnergy();
            Assert.That(energyManager.GetEnergyCount(), Is.EqualTo(12));
        }
        
        [UnityTest]
        [Timeout(60 * 1000)]
        public IEnumerator Change_And_Refill_Energy()
        {
            yield return LoadScene();
            
            IEnergyManager energyManager = context.GetBean<IEnergyManager>();
            energyManager.RestoreEnergy();
            Assert.That(energyManager.GetEnergyCount(), Is.EqualTo(10));
            
            energyManager.ChangeEnergy(-5);
            Assert.That(energyManager.GetEnergyCount(), Is.EqualTo(5));
            
            // Both extremes are clamped, one to the cap of 10 and the other to zero.
            energyManager.ChangeEnergy(100);
            Assert.That(energyManager.GetEnergyCount(), Is.EqualTo(10));
            
            energyManager.ChangeEnergy(-100);
            Assert.That(energyManager.GetEnergyCount(), Is.EqualTo(0));
            
            //Тестируем восстановление энергии
            yield return new WaitForSeconds(0.1f);
            Time.timeScale = 10; //увеличиваем время, чтобы ускорить тест
            
            var timeManager = context.GetBean<ITimeManager>();
            var preferenceManager = context.GetBean<IPreferenceManager>();
            
            //Предыдущее подключение энергии было 15 минут назад
            preferenceManager.LoadValue(EnergyKeys.LastAutoRefillEnergyTime, Arg.Any<DateTime>()).Returns(DateTime.Now);
            // A last refill at setup time and a current time 15 minutes later give 15 / 5 = 3
            // units per slow tick.
            timeManager.GetCurrentDateTime().Returns(DateTime.Now.AddMinutes(15));
            
            // The mocked load keeps returning the setup time, so each slow tick would add 3 more.
            // The expected value of 3 relies on exactly one tick running during this wait.
            yield return new WaitForSeconds(30); //столько времени пройдет при Time.timeScale = 10
            
            //В течение 15 минут "отдано" 3 энергии, мы проверяем что обработалось уже 1 подключение
            Assert.That(energyManager.GetEnergyCount(), Is.EqualTo(3));
        }


        [TearDown]
        public void ResetTimeScale()
        {
            // Restores normal time even when a test fails, so the 10x scale does not carry over
            // into other tests.
            Time.timeScale = 1;
        }
    }
}
