/*
 * Computes the extra camera rotation and field of view for one active effect at a time: a short
 * hit shake or a continuous run sway. StartCameraEffect and StopCameraEffect switch the single
 * curEffect and reset the timer of the effect being left. GetCameraParameters is meant to be
 * polled once per frame, because each call advances the active timer by Time.deltaTime. A hit ends
 * itself after half a second and drops back to None, while a run sway lasts until it is stopped or
 * replaced.
 */
using System;
using UnityEngine;

namespace Brarorix.Concept.Round.Camera
{
    public class EffectHandler
    {
        /// <summary>
        /// Hit length in seconds; HandleHitEffect divides the time left by it to get a progress
        /// value that runs from 1 down to 0.
        /// </summary>
        private const float MaxHitEffectDuration = 0.5f;
        private const float DefaultFov = 60f;
        
        private const float RunEffectSpeedParameter = 3.3f;
        private const float HitEffectShakeCount = 3f;
        private const float HitEffectShakeAmplitude = 1f;
        private const float RunEffectShakeAmplitude = 0.5f;
        private const float RunEffectBeginShakeParameter = 0.3f;
        private const float HitEffectDeltaFov = 2f;
        /// <summary>
        /// Length in degrees of the random pitch/yaw offset chosen when a hit starts, before the
        /// multiplier is applied.
        /// </summary>
        private const float HitEffectXyShiftAmplitude = 5f;

        private float curHitEffectTime;
        private float runEffectTime;
        /// <summary>
        /// Pitch and yaw a hit starts from; they ease back to zero as the hit fades.
        /// </summary>
        private Vector2 randomAngles;
        private CameraEffect curEffect;

        /// <summary>
        /// Scales both the hit roll and the random offset; the offset uses the value that is
        /// current when a hit starts.
        /// </summary>
        private float hitEffectShakeAmplitudeMultipler = 1f;

        public void SetHitEffectShakeAmplitudeMultipler(float value)
        {
            hitEffectShakeAmplitudeMultipler = value;
        }

        public void StartCameraEffect(CameraEffect effect)
        {
            // Starting the effect that is already running does nothing, so a Hit during a Hit
            // neither extends it nor picks new angles.
            if (curEffect == effect)
                return;

            // Switching clears the old effect's timer first, so the new effect starts fresh.
            if (curEffect != effect)
                StopCameraEffect();
            
            curEffect = effect;
            switch (curEffect)
            {
                case CameraEffect.None:
                    return;
                case CameraEffect.Hit:
                    if (curHitEffectTime <= 0f)
                    {
                        // New angles are drawn only when no hit time is left; the normalized
                        // circle sample is a direction, so at multiplier 1 the offset is 5 degrees
                        // long.
                        randomAngles = UnityEngine.Random.insideUnitCircle.normalized * HitEffectXyShiftAmplitude * hitEffectShakeAmplitudeMultipler;                    
                    }
                    
                    curHitEffectTime = MaxHitEffectDuration;
                    break;
                case CameraEffect.Run:
                    runEffectTime = 0f;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void StopCameraEffect()
        {
            StopCameraEffect(curEffect);
            curEffect = CameraEffect.None;
        }
        /// <summary>
        /// Resets only the named effect's timer. The current effect becomes None only if it is the
        /// one named, so stopping Run while Hit plays leaves the hit running.
        /// </summary>
        public void StopCameraEffect(CameraEffect effect)
        {
            switch (effect)
            {
                case CameraEffect.None:
                    break;
                case CameraEffect.Hit:
                    curHitEffectTime = 0f;
                    break;
                case CameraEffect.Run:
                    runEffectTime = 0f;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            if (effect == curEffect)
                curEffect = CameraEffect.None;
        }

        public void GetCameraParameters(out Quaternion additionalRotation, out float fov)
        {
            // None and Run keep the default 60 degree field of view; only Hit narrows it.
            switch (curEffect)
            {
                case CameraEffect.None:
                    additionalRotation = Quaternion.identity;
                    fov = DefaultFov;
                    break;
                case CameraEffect.Hit:
                    HandleHitEffect(out additionalRotation, out fov);
                    break;
                case CameraEffect.Run:
                    HandleRunEffect(out additionalRotation);
                    fov = DefaultFov;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void HandleHitEffect(out Quaternion additionalRotation, out float fov)
        {
            // The timer counts down here, so a hit progresses only while it is current and this
            // method is being polled.
            curHitEffectTime -= Time.deltaTime;

            // On expiry the effect ends itself without calling StopCameraEffect; the time left is
            // at or below zero, so the next Hit draws new angles.
            if (curHitEffectTime <= 0f)
            {
                fov = DefaultFov;
                additionalRotation = Quaternion.identity;
                curEffect = CameraEffect.None;
                return;
            }
            
            // Example: 0.25 s left gives t = 0.5, and SmoothStep(60, 58, 0.5) = 59, so the view
            // starts 2 degrees narrower and widens back to 60.
            var normalizedTime = curHitEffectTime / MaxHitEffectDuration;
            fov = Mathf.SmoothStep(DefaultFov, DefaultFov - HitEffectDeltaFov, normalizedTime);
            
            // Pitch and yaw ease from randomAngles to zero. The roll swings within plus or minus
            // amplitude*t while the PingPong input runs from 2.5 down to -0.5, reversing at 2, 1
            // and 0, so it shakes three times as it fades.
            additionalRotation = Quaternion.Euler(Mathf.SmoothStep(0f, randomAngles.x, normalizedTime),
                Mathf.SmoothStep(0f, randomAngles.y, normalizedTime),
                Mathf.SmoothStep(-HitEffectShakeAmplitude * hitEffectShakeAmplitudeMultipler * normalizedTime, HitEffectShakeAmplitude * hitEffectShakeAmplitudeMultipler * normalizedTime, 
                    Mathf.PingPong(normalizedTime * HitEffectShakeCount - 0.5f, 1)));
        }
        
        private void HandleRunEffect(out Quaternion additionalRotation)
        {
            runEffectTime += Time.deltaTime;
            // Ramp: 1 s of running gives 0.3 of full amplitude, and the full 0.5 degree roll is
            // reached after about 3.3 s.
            var normalizedTime = Mathf.Clamp01(runEffectTime * RunEffectBeginShakeParameter);
            
            // Roll only; PingPong(time*3.3, 1) goes 0 to 1 to 0 every 2/3.3, about 0.61 s, which
            // SmoothStep maps to a side-to-side swing.
            additionalRotation = Quaternion.Euler(0f, 0f, 
                Mathf.SmoothStep(-RunEffectShakeAmplitude * normalizedTime, RunEffectShakeAmplitude * normalizedTime, 
                    Mathf.PingPong(runEffectTime * RunEffectSpeedParameter, 1)));
        }
    }
}
