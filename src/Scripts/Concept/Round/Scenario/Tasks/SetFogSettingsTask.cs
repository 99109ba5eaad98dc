/*
 * Applies fog settings and finishes its wait at once on start, so it never holds a step open. With
 * isNeedLerp set, the colour and the linear start and end distances fade from their current values
 * to the targets in Update over lerpTime seconds. Otherwise they are set immediately.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    public class SetFogSettingsTask : BaseWaitTask
    {
        [SerializeField] 
        private bool enableFog = true;
        
        [SerializeField] 
        private Color fogColor = Color.grey;
        
        [SerializeField]
        private float minDistance = 10;

        [SerializeField]
        private float maxDistance = 100;

        [SerializeField] 
        private bool isNeedLerp;

        [SerializeField] 
        private float lerpTime = 1f;
        
        private float startTime;
        private float oldMinDistancer;
        private float oldMaxDistancer;
        private Color oldColor;

        public override void InitWaiting()
        {
            RenderSettings.fog = enableFog;
            // Turning fog off finishes straight away; colour, mode and distances are left as they
            // were.
            if (!enableFog)
            {
                FinishWaiting();
                return;
            }
            
            RenderSettings.fogMode = FogMode.Linear;
            // For a fade, the current fog colour and distances are captured as starting values,
            // and the start time is recorded.
            if (isNeedLerp)
            {
                startTime = Time.time;
                oldColor = RenderSettings.fogColor;
                oldMinDistancer = RenderSettings.fogStartDistance;
                oldMaxDistancer = RenderSettings.fogEndDistance;
            }
            else
            {
                RenderSettings.fogColor = fogColor;
                RenderSettings.fogStartDistance = minDistance;
                RenderSettings.fogEndDistance = maxDistance;
            }
            FinishWaiting();
        }

        /// <summary>
        /// Update does not check IsWorking, and DisableTask leaves the object active, so the fade
        /// keeps running after the task has reported finishing.
        /// </summary>
        private void Update()
        {
            if (!isNeedLerp)
            {
                return;
            }

            float time = Time.time - startTime;
            // Example: lerpTime 2 and 1 second elapsed give ratio 0.5, halfway. Color.Lerp and
            // Mathf.Lerp clamp the ratio to 1, so the last frame lands exactly on the targets.
            float ratio = time / lerpTime;
            RenderSettings.fogColor = Color.Lerp(oldColor, fogColor, ratio);
            RenderSettings.fogStartDistance = Mathf.Lerp(oldMinDistancer, minDistance, ratio);
            RenderSettings.fogEndDistance = Mathf.Lerp(oldMaxDistancer, maxDistance, ratio);

            if (time >= lerpTime)
            {
                isNeedLerp = false;
            }
        }
    }
}
