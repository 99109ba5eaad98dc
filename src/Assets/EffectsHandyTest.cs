/*
 * Drives visual effects by hand, either from keys in Update or from direct calls in
 * VFXManagerTest. Awake registers NSubstitute substitutes for IPoolManager and ICameraManager in
 * Mocks. Start builds the tracer, parented and UI parameter objects from the inspector fields.
 * Each public action fetches VFXManager from SceneContext on first use. The empty tag components
 * let tests and the camera substitute find objects with FindObjectOfType.
 */
using Brarorix.Injectro.Core;
using Brarorix.Concept.Common.VisualEffects;
using UnityEngine;
using UnityEngine.UI;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Round.Camera;
using NSubstitute;

namespace Brarorix.Concept.Common.VisualEffects.Test
{
    /// <summary>
    /// The camera substitute returns the Camera on the GameObject that carries this component.
    /// </summary>
    public class UICameraPseudoTag : MonoBehaviour { }
    public class UIEffectPseudoTag : MonoBehaviour { }
    /// <summary>
    /// VFXManagerTest counts this tag and TracerPseudoTag to watch fire and tracer instances appear
    /// and vanish.
    /// </summary>
    public class GunFirePseudoTag : MonoBehaviour { }
    public class TracerPseudoTag : MonoBehaviour { }

    public class EffectsHandyTest : MonoBehaviour
    {
        [SelectiveString("VisualEffect")]
        public string TracerType;
        [SelectiveString("VisualEffect")]
        public string FireType;
        [SelectiveString("VisualEffect")]
        public string UIEffectType;

        public Transform Muzzle1;
        public Transform Muzzle2;

        [Space(10)]
        public RectTransform TargetRect;

        private VFXManager effectsManager;

        private ShotTracerVFXParameters tracerParams1;
        private ShotTracerVFXParameters tracerParams2;
        private ParentedVFXParameters parentedVFXParams1;
        private ParentedVFXParameters parentedVFXParams2;

        private BaseUIVFXParameters uiParams;

        /// <summary>
        /// Seconds that must pass after any action before the next one can run; all five key
        /// actions share this one timer.
        /// </summary>
        public float Cooldown = 0.5f;
        /// <summary>
        /// Starts below zero so the first press fires at once, since Time.time is never negative.
        /// </summary>
        private float readyTime = -1.0f;

        private GameObject retObject;

        private void Awake()
        {
            MockPoolManager();
            MockCameraManager();
        }

        void Start()
        {
            tracerParams1 = new ShotTracerVFXParameters(TracerType);
            tracerParams2 = new ShotTracerVFXParameters(TracerType);
            parentedVFXParams1 = new ParentedVFXParameters(FireType, Muzzle1);
            parentedVFXParams2 = new ParentedVFXParameters(FireType, Muzzle2);

            uiParams = new BaseUIVFXParameters(UIEffectType, TargetRect, Vector3.one / 2);
        }

        /// <summary>
        /// All keys share readyTime, so in one frame only the first held key in this order acts.
        /// Holding Space from t=2.0 with Cooldown 0.5 shoots at 2.0, 2.5, 3.0 and so on.
        /// </summary>
        void Update()
        {
            if (Input.GetKey(KeyCode.Space) && Time.time >= readyTime)
            {
                MakeAShot();
                readyTime = Time.time + Cooldown;
            }

            if (Input.GetKey(KeyCode.KeypadPlus) && Time.time >= readyTime)
            {
                PlayFire();
                readyTime = Time.time + Cooldown;
            }

            if (Input.GetKey(KeyCode.KeypadMinus) && Time.time >= readyTime)
            {
                StopFire();
                readyTime = Time.time + Cooldown;
            }

            if (Input.GetKey(KeyCode.KeypadDivide) && Time.time >= readyTime)
            {
                PlayUIEffect();
                readyTime = Time.time + Cooldown;
            }

            if (Input.GetKey(KeyCode.KeypadMultiply) && Time.time >= readyTime)
            {
                StopUIEffect();
                readyTime = Time.time + Cooldown;
            }
        }

        /// <summary>
        /// The manager is looked up on first call rather than in Start, and every public action
        /// repeats the check, so any of them can be called first.
        /// </summary>
        public void MakeAShot()
        {
            if (effectsManager == null)
            {
                effectsManager = SceneContext.Instance.GetBean<VFXManager>();
            }

            // Tracers take each muzzle's current position and forward direction first; the two
            // parented effects are emitted after them, one per muzzle.
            ShootFromMuzzle(tracerParams1, Muzzle1);
            ShootFromMuzzle(tracerParams2, Muzzle2);

            effectsManager.EmitEffect(parentedVFXParams1);
            effectsManager.EmitEffect(parentedVFXParams2);
        }

        public void PlayFire()
        {
            if (effectsManager == null)
            {
                effectsManager = SceneContext.Instance.GetBean<VFXManager>();
            }

            effectsManager.PlayEffect(parentedVFXParams1);
            effectsManager.PlayEffect(parentedVFXParams2);
        }

        public void StopFire()
        {
            if (effectsManager == null)
            {
                effectsManager = SceneContext.Instance.GetBean<VFXManager>();
            }

            effectsManager.StopEffect(parentedVFXParams1);
            effectsManager.StopEffect(parentedVFXParams2);
        }

        public void PlayUIEffect()
        {
            if (effectsManager == null)
            {
                effectsManager = SceneContext.Instance.GetBean<VFXManager>();
            }

            // Each component of the new view position is a fresh random value between 0 and 1, so
            // a second play normally moves the effect, which the UI test checks.
            uiParams.ViewPosition = new Vector3(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
            effectsManager.PlayEffect(uiParams);
        }

        public void StopUIEffect()
        {
            if (effectsManager == null)
            {
                effectsManager = SceneContext.Instance.GetBean<VFXManager>();
            }

            effectsManager.StopEffect(uiParams);
        }

        private void ShootFromMuzzle(ShotTracerVFXParameters tracerParams, Transform muzzle)
        {
            tracerParams.position = muzzle.position;
            tracerParams.direction = muzzle.forward;
			// The int overload of Random.Range excludes its upper bound, so the length is a whole
			// number from 10 to 149.
			tracerParams.length = UnityEngine.Random.Range(10,150);
          
            effectsManager.EmitEffect(tracerParams);
        }

        private void MockPoolManager()
        {
            var mock = Substitute.For<IPoolManager>();
            // GetFromPool instantiates a new copy of the given prefab on every request, and
            // ReturnToPool destroys the object and reports true, so nothing is reused between
            // requests.
            mock.GetFromPool(Arg.Any<GameObject>()).Returns(arg => Instantiate(arg[0] as GameObject));
            mock.ReturnToPool(Arg.Any<GameObject>()).Returns(arg => { Destroy(arg[0] as GameObject); return true; });
            Mocks.Add<IPoolManager>(mock);
        }

        private void MockCameraManager()
        {
            var mock = Substitute.For<ICameraManager>();
            // The lambda runs at each call, so the camera is looked up when asked for; with no
            // UICameraPseudoTag object in the scene, the call throws on the null result.
            mock.GetUICamera().Returns(arg => FindObjectOfType<UICameraPseudoTag>().GetComponent<Camera>());
            Mocks.Add<ICameraManager>(mock);
        }
    }
}
