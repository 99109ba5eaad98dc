/*
 * Displays a pooled 3D model inside a UI RectTransform and lets input turn it. The model sits
 * under a pooled container with two nested pivots: the outer one turns about the up axis and the
 * inner one about the right axis. Each Update picks one of three modes: rotation driven by input,
 * an eased return to no rotation once input stops, then a small random idle sway. It then moves
 * the container along the camera-to-rect line so the model's apparent size fits the rect.
 * PostResolved must run first; StartShow and StopShow then begin and end a display.
 */
using System;
using System.Linq;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Round.Input;
using Brarorix.Concept.Global.UICamera;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Global.ModelPreview
{
    [Singleton]
    public class ModelPreviewManager : MonoBehaviour, IModelPreviewManager, IPostResolved
    {
        /// <summary>
        /// ResizeModel treats a 500 by 500 rect holding a collider 2 units wide and high as the
        /// reference fit.
        /// </summary>
        private const float ReferenceHeihgt = 500f;
        private const float ReferenceWidth = 500f;
        private const float ReferenceColliderHeihgt = 2f;
        private const float ReferenceColliderWidth = 2f;
        private const float ReferenceMultipler = 6f;
        /// <summary>
        /// Dead zones: input magnitudes at or below 0.2 neither start nor steer rotation.
        /// </summary>
        private const float VerticalInputFilter = .2f;
        private const float HorizontalInputFilter = .2f;

        private const float IdleAngle = 10f;
        private const float CanvasPlaneDistance = 100f;
        private const string ActionAnimationStateName = "Action";
        
        public AnimationCurve HorizontalSpeedCurve;
        public AnimationCurve VerticalSpeedCurve;
        public AnimationCurve ResetSpeedCurve;
        public AnimationCurve IdleSpeedCurve;

        [Inject]
        private IInputManager inputManager;
        [Inject]
        private IPoolManager poolManager;
        [Inject]
        private IUICameraManger uiCameraManger;

        [SerializeField]
        private Transform containerPrefab;

        private RectTransform targetRectTransform;
        private BoxCollider targetBoxCollider;
        private GameObject targetModel;
        private Animator targetAnimator;
        private Transform container;
        private Transform horizontalPivot;
        private Transform verticalPivot;

        private Vector2 input;
        private Vector2 lastInput;
        private float lastVerticalChangeInputTime;
        private float lastHorizontalChangeInputTime;
        private float maxRotateCurveTime;
        private float maxResetCurveTime;
        private float maxIdleCurveTime;
        private float lastIdleFrameTime;
        /// <summary>
        /// Both timers start at MaxValue, so a freshly shown model begins in idle mode; adding
        /// deltaTime leaves MaxValue unchanged.
        /// </summary>
        private float resetTimer = float.MaxValue;
        private float timeForInputNotChanged = float.MaxValue;
        private Quaternion idleHorRot;
        private Quaternion idleVertRot;
        private Quaternion lastHorRot;
        private Quaternion lastVertRot;
        private int actionHash;

        public void PostResolved()
        {
            // Each curve needs at least one key, because Last throws on an empty sequence. The
            // rotate phase lasts as long as the longer of the two speed curves.
            maxRotateCurveTime = Mathf.Max(HorizontalSpeedCurve.keys.Last().time, VerticalSpeedCurve.keys.Last().time);
            maxResetCurveTime = ResetSpeedCurve.keys.Last().time;
            maxIdleCurveTime = IdleSpeedCurve.keys.Last().time;

            inputManager.SubscribeToInputEvent(InputType.Horizontal, SetHorizontalInput);
            inputManager.SubscribeToInputEvent(InputType.Vertical, SetVerticalInput);
            actionHash = Animator.StringToHash(ActionAnimationStateName);
        }

        public void StartShow(GameObject modelPrefab, RectTransform place)
        {
            // Null arguments leave any current display as it is.
            if (modelPrefab == null || place == null)
            {
                return;
            }
            targetRectTransform = place;
            InitContainer();
            InitTargetModel(modelPrefab);
        }

        public void StopShow()
        {
            ReturnToPoolTargetModel();
        }

        public void TriggerModelAction()
        {
            if (targetAnimator != null)
            {
                targetAnimator.SetTrigger(actionHash);
            }
        }

        void Update()
        {
            if (null == targetModel)
            {
                return;
            }
            timeForInputNotChanged += Time.deltaTime;
            
            // The modes are checked in this order. If resetTimer is past the reset curve, the
            // model idles. Otherwise, once no input event has come for longer than
            // maxRotateCurveTime, resetTimer advances and the pivots ease back. Otherwise input
            // drives the rotation. Only input above the dead zone zeroes resetTimer, so weak input
            // alone never leaves idle.
            if (resetTimer > maxResetCurveTime)
            {
                Idle();
            }
            else if (timeForInputNotChanged > maxRotateCurveTime)
            {
                resetTimer += Time.deltaTime;
                // MinValue makes Idle pick new random targets on its first frame.
                lastIdleFrameTime = float.MinValue;
                ResetRotation();
            }
            else
            {
                RotateForInput(input, lastHorizontalChangeInputTime, lastVerticalChangeInputTime);
            }

            ResizeModel();
        }

        private void Idle()
        {
            // Example: with an idle curve ending at 2 seconds, a new random yaw and pitch within
            // ±10 degrees are drawn every 2 seconds. Each is blended from no rotation toward its
            // target by the curve value.
            if (Time.time - lastIdleFrameTime > maxIdleCurveTime)
            {
                idleHorRot = Quaternion.Euler(Vector3.up * UnityEngine.Random.Range(-IdleAngle, IdleAngle));
                idleVertRot = Quaternion.Euler(Vector3.right * UnityEngine.Random.Range(-IdleAngle, IdleAngle));
                lastIdleFrameTime = Time.time;
            }
            horizontalPivot.localRotation = Quaternion.Slerp(Quaternion.identity, idleHorRot, IdleSpeedCurve.Evaluate(Time.time - lastIdleFrameTime));
            verticalPivot.localRotation = Quaternion.Slerp(Quaternion.identity, idleVertRot, IdleSpeedCurve.Evaluate(Time.time - lastIdleFrameTime));
        }

        private void ResetRotation()
        {
            // Eases from the rotation held at the last input frame toward no rotation as
            // resetTimer moves along the reset curve.
            horizontalPivot.localRotation = Quaternion.Slerp(lastHorRot, Quaternion.identity, ResetSpeedCurve.Evaluate(resetTimer));
            verticalPivot.localRotation = Quaternion.Slerp(lastVertRot, Quaternion.identity, ResetSpeedCurve.Evaluate(resetTimer));
        }

        private void RotateForInput(Vector2 rotateInput, float horizontalChangeInputTime, float verticalChangeInputTime)
        {
            // Update passes the input field by value, so rotateInput holds last frame's decayed
            // value while the field is recomputed below for the next frame.
            RotateForInput(rotateInput, horizontalChangeInputTime, verticalChangeInputTime, HorizontalSpeedCurve, VerticalSpeedCurve);
        }

        private void RotateForInput(Vector2 rotateInput, float horizontalChangeInputTime, float verticalChangeInputTime, AnimationCurve horizontalCurve, AnimationCurve verticaCurve)
        {
            // The last accepted value on each axis is scaled by its speed curve at the seconds
            // since that axis last changed, so a single push fades as the curve falls.
            input.x = lastInput.x * horizontalCurve.Evaluate(Time.time - horizontalChangeInputTime);
            input.y = lastInput.y * verticaCurve.Evaluate(Time.time - verticalChangeInputTime);

            // The pitch sign flips when the inner pivot's right axis points within 90 degrees of
            // the camera's right. This keeps vertical input turning the model the same way on
            // screen after yaw has spun it around.
            var isInvert = (Vector3.Angle((verticalPivot.rotation * Vector3.right), uiCameraManger.GetCameraRightDirection()) < 90f) ? -1 : 1;


            // These angles are added in degrees each frame on top of the current pivot rotations.
            // The results are kept as the starting point for ResetRotation.
            lastHorRot = horizontalPivot.localRotation * Quaternion.Euler(Vector3.up * rotateInput.x);
            lastVertRot = verticalPivot.localRotation * Quaternion.Euler(Vector3.right * rotateInput.y * isInvert);

            horizontalPivot.localRotation = lastHorRot;
            verticalPivot.localRotation = lastVertRot;
        }

        private void SetHorizontalInput(float value)
        {
            // Any event, even inside the dead zone, restarts the no-input timer and so extends the
            // rotate or reset mode.
            timeForInputNotChanged = 0f;

            if (Math.Abs(value) <= HorizontalInputFilter)
            {
                return;
            }
            lastHorizontalChangeInputTime = Time.time;
            lastInput.x = value;
            resetTimer = 0;
        }

        private void SetVerticalInput(float value)
        {
            timeForInputNotChanged = 0f;

            if (Math.Abs(value) <= VerticalInputFilter)
            {
                return;
            }
            lastVerticalChangeInputTime = Time.time;
            lastInput.y = value;
            resetTimer = 0;
        }

        private void ReturnToPoolTargetModel()
        {
            if (null == targetModel)
            {
                return;
            }
            poolManager.ReturnToPool(targetModel);
            targetModel = null;
        }

        /// <summary>
        /// Example: a 250 by 250 rect gives a 1 by 1 target. A collider of size (2, 3, 1) gives
        /// widthScale 2 and heightScale 3, so realScale is 3. The container then sits 0.18 of the
        /// way from camera to rect (6 × 3 / 100), so larger models are pushed farther from the
        /// camera.
        /// </summary>
        private void ResizeModel()
        {
            var cameraPosition = uiCameraManger.GetCameraPosition();
            var pivotPosition = targetRectTransform.transform.position;
            var offsetFromCamera = (pivotPosition - cameraPosition) / CanvasPlaneDistance;
            var targetSize = targetRectTransform.rect.size;
            var modelSize = targetBoxCollider.size;

            var targetMinScreenSize = Vector2.zero;

            targetMinScreenSize.x = ReferenceColliderWidth * targetSize.x / ReferenceWidth;
            targetMinScreenSize.y = ReferenceColliderHeihgt * targetSize.y / ReferenceHeihgt;

            // Width uses the larger of the collider's x and z, matching the facing turn made in
            // InitTargetModel.
            var widthScale = (modelSize.x > modelSize.z) ? modelSize.x / targetMinScreenSize.x : modelSize.z / targetMinScreenSize.x;
            var heightScale = modelSize.y / targetMinScreenSize.y;
            var realScale = Mathf.Max(widthScale, heightScale);

            container.position = offsetFromCamera * (ReferenceMultipler * realScale) + cameraPosition;
        }

        private void InitContainer()
        {
            // The container is fetched once and kept across shows; StopShow returns only the
            // model. Its prefab needs child 0, which itself has a child 0, to serve as the two
            // pivots.
            if (null == container)
            {
                container = poolManager.GetFromPool(containerPrefab);
            }
            horizontalPivot = container.GetChild(0);
            verticalPivot = horizontalPivot.GetChild(0);
            horizontalPivot.localRotation = Quaternion.identity;
            verticalPivot.localRotation = Quaternion.identity;
        }

        private void InitTargetModel(GameObject modelPrefab)
        {
            // Showing again first returns the previous model to the pool, so at most one model is
            // displayed.
            ReturnToPoolTargetModel();

            targetModel = poolManager.GetFromPool(modelPrefab);
            targetAnimator = targetModel.GetComponentInChildren<Animator>();
            // The prefab needs a BoxCollider on its root, since both the facing choice below and
            // ResizeModel read it.
            targetBoxCollider = targetModel.GetComponent<BoxCollider>();

            targetModel.transform.SetParent(verticalPivot);
            targetModel.transform.localPosition = Vector3.zero;
            // A collider longer in z than in x is turned 90 degrees about the up axis; otherwise
            // it is turned 1 degree.
            var degree = (targetBoxCollider.size.x > targetBoxCollider.size.z) ? 1 : 90;

            var rotation = Vector3.up * degree;
            targetModel.transform.localRotation = Quaternion.identity * Quaternion.Euler(rotation);
        }
    }
}
