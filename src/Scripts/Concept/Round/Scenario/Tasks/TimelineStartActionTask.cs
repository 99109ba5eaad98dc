/*
 * Starts a timeline and tracks its end by itself. InitAction activates and plays the director and
 * records the start time. Update stops and hides the director once its duration has passed.
 * FinishTimeline then activates each detached object and moves it to the scene root.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class TimelineStartActionTask : BaseActionTask
    {
        [SerializeField]
        private PlayableDirector playableDirector;

        [SerializeField]
        private GameObject[] detachedObjects;

        private bool timelineRunning;
        private float activateTime;

        public override void InitAction()
        {
            playableDirector.gameObject.SetActive(true);
            playableDirector.Play();
            // Unscaled time is used, so the end check is not stretched or shortened by
            // Time.timeScale changes such as the lose slow motion.
            activateTime = Time.unscaledTime;
            timelineRunning = true;
        }

        /// <summary>
        /// Public, so it can also be called without the Update check. SetParent(null) moves each
        /// object to the scene root, so it no longer follows its former parent's transform or
        /// active state.
        /// </summary>
        public void FinishTimeline()
        {
            timelineRunning = false;
            for (int i = 0; i < detachedObjects.Length; i++)
            {
                GameObject gameObject = detachedObjects[i];
                gameObject.SetActive(true);
                gameObject.transform.SetParent(null);
            }
        }

        private void Update()
        {
            if (!timelineRunning)
            {
                return;
            }

            // The director's duration is a double; the sum is compared against unscaled time, and
            // the check runs only while timelineRunning is true.
            if (activateTime + playableDirector.duration <= Time.unscaledTime)
            {
                playableDirector.Stop();
                playableDirector.gameObject.SetActive(false);
                FinishTimeline();
            }
        }
    }
}
