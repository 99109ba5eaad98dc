/*
 * Tracks player experience and level, persisting total experience and the highest level reached
 * through the preference manager. On resolve it rebuilds the level by replaying the stored total
 * from level 1, and AddExp feeds new experience through the same loop. Reaching a level above the
 * stored highest grants a reward once: energy restore, the level-up view and crystals. Every
 * update raises a LevelChangeEvent to its listeners.
 */
using System;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.Energy;
using Brarorix.Injectro.Core;
using UnityEngine;

using KeysContainer = Brarorix.Concept.Global.KeysContainer;

namespace Brarorix.Concept.Menu.Level
{
    [Singleton]
    [PostResolveDependency(typeof(IPreferenceManager))]
    public class LevelManager : MonoBehaviour, ILevelManager, IEventController<LevelChangeEvent>, IPostResolved
    {
        [Inject]
        private IGoodsManager goodsManager;

        [Inject]
        private ILoadSceneManager loadSceneManager;

        [Inject]
        private IEnergyManager energyManager;

        [Inject]
        private ILevelUpView levelUpView;

        [Inject]
        private IPreferenceManager preferenceManager;

        [SerializeField]
        private int baseExperience = 100;

        [SerializeField]
        private float levelStepMult = 1.1f;

        [SerializeField]
        private int crystalsForLevelUp = 4;

        /// <summary>
        /// Created only in PostResolved, so AddListener or RemoveListener calls before that reach a
        /// null field.
        /// </summary>
        private EventController<LevelChangeEvent> eventController;

        /// <summary>
        /// Highest level already rewarded. Reaching a level up to this one again grants nothing.
        /// </summary>
        private int maxAchievedLevel = 1;

        private int currentLevel = 1;
        private float totalExperience;
        private float levelProgress;

        private float LevelThreshold
        {
            get
            {
                // Grows geometrically. With the defaults, level 1 needs 100 × 1.1 = 110, level 2
                // needs 121, and level 3 about 133.1.
                return baseExperience * Mathf.Pow(levelStepMult, currentLevel);
            }
        }

        public void PostResolved()
        {
            eventController =
                new EventController<LevelChangeEvent>(loadSceneManager, true);

            // Progress starts as the whole stored total at level 1, and UpdateLevel then converts
            // it into a level plus a remainder.
            levelProgress = totalExperience = preferenceManager.LoadValue<float>(KeysContainer.LevelKeys.TotalExperience);

            maxAchievedLevel = preferenceManager.LoadValue<int>(KeysContainer.LevelKeys.AchievedLevel, 1);

            UpdateLevel();
        }

        public void AddListener(LevelChangeEvent baseEvent,
            Action<LevelChangeEvent> action,
            EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.AddListener(baseEvent, action, eventContextType);
        }

        public void RemoveListener(LevelChangeEvent baseEvent,
            Action<LevelChangeEvent> action,
            EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.RemoveListener(baseEvent, action, eventContextType);
        }


        public int GetLevel()
        {
            return currentLevel;
        }

        public float GetProgress()
        {
            return levelProgress;
        }

        public float GetThreshold()
        {
            return LevelThreshold;
        }

        public void AddExp(int exp)
        {
            Debug.Log("====> LevelManager.AddExp");
            levelProgress += exp;
            UpdateLevel();
            UpdateTotalExp(exp);
        }

        private void UpdateLevel()
        {
            Debug.Log("====> LevelManager.UpdateLevel");

            // Example with the defaults: 250 exp ≥ 110 leaves 140 at level 2; 140 ≥ 121 leaves 19
            // at level 3; 19 < 133.1 stops the loop. The loop ends only while the threshold stays
            // positive.
            while (levelProgress >= LevelThreshold)
            {
                levelProgress -= LevelThreshold;
                currentLevel++;

                // Only levels beyond the stored maximum are rewarded, so replaying experience at
                // startup grants nothing twice. When several levels are gained at once, each one
                // is rewarded.
                if (currentLevel > maxAchievedLevel)
                {
                    OnLevelUp();
                }
            }

            // Raised on every call, even when the level did not change.
            eventController.RaiseEvent(new LevelChangeEvent
                                       {
                                           Level = currentLevel,
                                           Progress = levelProgress,
                                           Threshold = LevelThreshold
                                       });
        }

        private void OnLevelUp()
        {
            Debug.Log("====> LevelManager.OnLevelUp");

            energyManager.RestoreEnergy();
            levelUpView.Open();
            // Receives the progress at this point in the loop, which later iterations may still
            // reduce.
            levelUpView.UpdateLevel(currentLevel, levelProgress, LevelThreshold);
            levelUpView.UpdateReward(GetRewardValue());
            goodsManager.Crystalls += GetRewardValue();

            // Saved right away, so the reward is not granted again after a restart.
            maxAchievedLevel = currentLevel;
            preferenceManager.SaveValue(KeysContainer.LevelKeys.AchievedLevel, maxAchievedLevel);
        }

        private void UpdateTotalExp(int exp)
        {
            // Starts from the stored total rather than the in-memory field, then adds exp and
            // writes it back.
            totalExperience = preferenceManager.LoadValue<int>(KeysContainer.LevelKeys.TotalExperience);
            totalExperience += exp;
            preferenceManager.SaveValue(KeysContainer.LevelKeys.TotalExperience, totalExperience);
        }

        private int GetRewardValue()
        {
            return crystalsForLevelUp;
        }
    }
}
