/*
 * Keeps the player's energy count, capped at 10, or at 12 once the increase flag is set. It saves
 * the count and the flag through the preference manager. Changes after loading go through
 * ChangeEnergy, which clamps the count, raises an EnergyChangeEvent and saves; spending is also
 * reported to daily tasks. A slow update driven by FixedUpdate, plus one call at startup, adds one
 * unit per five minutes since the last saved refill time. That time is read from the time manager,
 * or from the local clock as a fallback.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.DailyTasks;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Injectro.Core;
using System;
using UnityEngine;

namespace Brarorix.Concept.Menu.Energy
{
    [Singleton]
    [PostResolveDependency(typeof(IPreferenceManager))]
    public class EnergyManager : MonoBehaviour, IEnergyManager, IPostResolved
    {
        private const int StandartMaxEnergy = 10;
        private const int IncreasedMaxEnergy = 12;
        private const int AutoRefillMins = 5; //одна единица энергии будет восстанавливаться каждые N минут
        private const int AutoRefillSlowUpdatePeriod = 30; //SlowUpdate будет запускаться каждые N секунд
        
        [Inject] private IPreferenceManager preferenceManager;
        [Inject] private ILoadSceneManager loadSceneManager; 
        [Inject] private ITimeManager timeManager; 
        [Inject] private IDailyTasksManager dailyTasksManager; 
        [Inject] private IIAPManager iapManager; 
        
        private EventController<EnergyChangeEvent> eventController;
        private SlowUpdateProc autoRefillSlowUpdateProc;

        private int currentEnergyCount;
        private int maxEnergy;

        public void PostResolved()
        {
            eventController = new EventController<EnergyChangeEvent>(loadSceneManager, true);
            autoRefillSlowUpdateProc = new SlowUpdateProc(AutoRefillSlowUpdate, AutoRefillSlowUpdatePeriod);
            
            var energyIncreased = preferenceManager.LoadValue<bool>(KeysContainer.EnergyKeys.EnergyIncreasedKey, false);
            maxEnergy = energyIncreased ? IncreasedMaxEnergy : StandartMaxEnergy;
            
            iapManager.AddListener(new IAPResultEvent(), result => OnIAPPurchased(result));

            // A missing saved count defaults to 10 even when the cap is 12, and the loaded value
            // is not clamped.
            currentEnergyCount = preferenceManager.LoadValue<int>(KeysContainer.EnergyKeys.EnergyCountKey, StandartMaxEnergy);
            
            // Adds the time-based refill at once, rather than waiting for the first slow tick.
            AutoRefillSlowUpdate();
        }
        
        public void IncreaseMaxEnergy()
        {
            preferenceManager.SaveValue(KeysContainer.EnergyKeys.EnergyIncreasedKey, true);
            // Raises only the cap; the current count stays the same and listeners hear nothing
            // until the next ChangeEnergy.
            maxEnergy = IncreasedMaxEnergy;
        }

        public void ChangeEnergy(int amount)
        {
            currentEnergyCount += amount;
            currentEnergyCount = Mathf.Clamp(currentEnergyCount, 0, maxEnergy);
            
            eventController.RaiseEvent(new EnergyChangeEvent{EnergyCount = currentEnergyCount});
            preferenceManager.SaveValue(KeysContainer.EnergyKeys.EnergyCountKey, currentEnergyCount);

            if (amount < 0)
            {
                // True when energy was full before the spend. With cap 10, spending 2 from 10
                // leaves 8, and 8 + 2 = 10, so the refill clock restarts now. Spending 2 from 5
                // leaves the clock alone.
                if (currentEnergyCount + Math.Abs(amount) == maxEnergy)
                {
                    preferenceManager.SaveValue(KeysContainer.EnergyKeys.LastAutoRefillEnergyTime, GetCurrentTime());
                }
                
                // Reports the amount asked for, even when clamping at zero removed less.
                dailyTasksManager.EnergySpend(Math.Abs(amount));
            }
        }

        public int GetEnergyCount()
        {
            return currentEnergyCount;
        }

        public void RestoreEnergy()
        {
            // Adding the full cap always reaches the cap after clamping.
            ChangeEnergy(maxEnergy);
        }

        public bool EnergyIsFull()
        {
            return currentEnergyCount == maxEnergy;
        }
        
        public void AddListener(EnergyChangeEvent baseEvent, Action<EnergyChangeEvent> action, EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.AddListener(baseEvent, action, eventContextType);
        }

        public void RemoveListener(EnergyChangeEvent baseEvent, Action<EnergyChangeEvent> action, EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.RemoveListener(baseEvent, action, eventContextType);
        }

        private void FixedUpdate()
        {
            autoRefillSlowUpdateProc.ProceedOnFixedUpdate();
        }

        private void OnIAPPurchased(IAPResultEvent resultEvent)
        {
            // Any successful purchase result raises the cap, and only once.
            if (resultEvent.Success && maxEnergy != IncreasedMaxEnergy)
            {
                IncreaseMaxEnergy();
            }
        }

        private void AutoRefillSlowUpdate()
        {
            if (currentEnergyCount >= maxEnergy)
            {
                return;
            }
            
            var currentTime = GetCurrentTime();
            // With no saved time the default is now, which gives zero refill.
            var lastAutoRefillTime = preferenceManager.LoadValue<DateTime>(KeysContainer.EnergyKeys.LastAutoRefillEnergyTime, currentTime);
            var energyRefillCount = GetRefilledEnergyForPeriod(lastAutoRefillTime, currentTime);
            
            if (energyRefillCount > 0)
            {
                ChangeEnergy(energyRefillCount);
                // The time is saved only after energy is added, so partial intervals keep building
                // up. The remainder is then dropped: 17 minutes adds 3 units and discards 2
                // minutes.
                preferenceManager.SaveValue(KeysContainer.EnergyKeys.LastAutoRefillEnergyTime, currentTime);
            }
        }

        private int GetRefilledEnergyForPeriod(DateTime start, DateTime current)
        {
            var minutesDifference = (current - start).TotalMinutes;
            // The cast truncates the minutes before integer division: 14.9 minutes gives 14 / 5 =
            // 2. A clock that moved backwards gives zero or less, which the caller ignores.
            var energyRestore = (int)minutesDifference / AutoRefillMins;
            
            return energyRestore;
        }

        private DateTime GetCurrentTime()
        {
            try
            {
                return timeManager.GetCurrentDateTime();
            }
            catch (Exception)
            {
                // Falls back to local device time if the time manager throws.
                return DateTime.Now;
            }
        }
    }
}
