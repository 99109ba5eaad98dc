/*
 * One-shot task that sets the active state of an assigned GameObject.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class SetGameObjectActiveActionTask : BaseActionTask
    {
        /// <summary>
        /// This field hides Component.gameObject inside this class, so InitAction toggles the
        /// assigned object, not the task's own.
        /// </summary>
        [SerializeField]
        private GameObject gameObject;

        [SerializeField]
        private bool isActive;

        public override void InitAction()
        {
            gameObject.SetActive(isActive);
        }
    }
}
