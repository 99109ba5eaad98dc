/*
 * Three scenario task components. TimelineWaitTask hides the game view, plays a timeline and
 * finishes once the director's duration has passed in unscaled time. It then reactivates its
 * detached objects and reopens the view. TimerWaitTask counts time in FixedUpdate until WaitTime,
 * optionally showing the remaining time. WriteMessageActionTask shows a message for a set time.
 */
using Brarorix.Concept.Round.GameUI;
using UnityEngine;
using UnityEngine.Playables;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class TimelineWaitTask : BaseWaitTask
    {
        [SerializeField]
        private PlayableDirector playableDirector = null;
        [SerializeField]
        private GameObject[] detachedObjects = null;

        private IGameView gameView = null;
        /// <summary>
        /// Unscaled time, so changing Time.timeScale does not stretch or shrink the wait.
        /// </summary>
        private float activateTime;

        public override void InitWaiting()
        {
            gameView = Context.GetBean<IGameView>();
            gameView.Close();
            playableDirector.gameObject.SetActive(true);
            playableDirector.Play();
            activateTime = Time.unscaledTime;
        }

        public override void FinishWaiting()
        {
            base.FinishWaiting();
            for (int i = 0; i < detachedObjects.Length; ++i)
            {
                GameObject go = detachedObjects[i];
                go.SetActive(true);
                // At the scene root the object stays visible even if it sat under the director's
                // object, which Update has just deactivated.
                go.transform.SetParent(null);
            }
            gameView.Open();
        }

        private void Update()
        {
            if (!IsWorking)
                return;
            // Started at 10.0 with a 5-second duration, this passes on the first Update at or
            // after 15.0.
            if (activateTime + playableDirector.duration <= Time.unscaledTime)
            {
                playableDirector.Stop();
                playableDirector.gameObject.SetActive(false);
                // The director is stopped and hidden before FinishWaiting.
                FinishWaiting();
            }
        }
    }


    public class TimerWaitTask : BaseWaitTask
    {
        public float WaitTime = 0;
        [SerializeField]
        private bool isNeedDisplayTimer = false;

        private bool startTimer = false;
        private float currentTime = 0;

        private IGameUIController gameUIController = null;

        public override void InitWaiting()
        {
            gameUIController = Context.GetBean<IGameUIController>();
            startTimer = true;
            // Resetting here makes a reused task count again from zero.
            currentTime = 0;
            if (isNeedDisplayTimer)
            {
                gameUIController.ToggleTimer(true);
                gameUIController.ShowTime(WaitTime);
            }
        }

        public override void FinishWaiting()
        {
            startTimer = false;
            if (isNeedDisplayTimer)
                gameUIController.ToggleTimer(false);
            base.FinishWaiting();
        }

        private void FixedUpdate()
        {
            if(!startTimer || !IsWorking)
                return;

            // Inside FixedUpdate, deltaTime is the fixed step. With a 0.02 step and WaitTime 1,
            // this finishes after 50 steps.
            currentTime += Time.deltaTime;
            if (isNeedDisplayTimer)
                gameUIController.ShowTime(WaitTime - currentTime);

            if (currentTime >= WaitTime)
                FinishWaiting();
        }
    }


    public class WriteMessageActionTask : BaseActionTask
    {
        [SerializeField, TextArea]
        string message = "";
        [SerializeField]
        private float displayTime = 0;

        public override void InitAction()
        {
            IGameUIController gameUIController = Context.GetBean<IGameUIController>();
            gameUIController.ShowMessage(message, displayTime);
        }
    }
}
