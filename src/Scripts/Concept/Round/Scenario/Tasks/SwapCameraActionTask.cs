/*
 * One-shot task that sets the camera mode by name and then picks who the camera follows. It
 * follows lookAtObject when that is assigned; otherwise the player manager resets the camera to
 * follow the player.
 */
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.Player;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class SwapCameraActionTask : BaseActionTask
    {
        [SerializeField, SelectiveString("CameraBehaviours")]
        private string modeName;

        [SerializeField, Tooltip("Если пустое то камера вернётся к игроку")]
        private Transform lookAtObject;
        public override void InitAction()
        {
            ICameraManager cameraManager = Context.GetBean<ICameraManager>();
            cameraManager.SetMode(modeName);
            // The mode is set first, and the follow target is chosen afterwards.
            if (lookAtObject == null)
            {
                IPlayerManager playerManager = Context.GetBean<IPlayerManager>();
                playerManager.ResetCameraFollow();
            }
            else
            {
                cameraManager.SetFollowTarget(lookAtObject);
            }
        }
    }
}
