/*
 * Play-mode tests that load a preview scene and show the prefab from
 * ModelPreviewManagerTestContent in one or two rects. After each step they cast a ray from the UI
 * camera toward a rect to see whether a collider lies on that line. The first test covers
 * starting, moving to a second rect and stopping. The second drives rotation through events raised
 * on the input manager.
 */
using System.Collections;
using Brarorix.Concept.Global.UICamera;
using Brarorix.Concept.Round.Input;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;
using Brarorix.Injectro.Test.Integration;
using NUnit.Framework;

namespace Brarorix.Concept.Global.ModelPreview.Test
{
    public class ModelPreviewManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName
        {
            get { return "ModelPreviewTestScene"; }
        }

        [UnityTest]
        public IEnumerator Start_Stop_Show_Test()
        {
            yield return LoadScene();

            var modelPreviewManager = context.GetBean<IModelPreviewManager>();
            var uiCameraManger = context.GetBean<IUICameraManger>();
            var testContent = GameObject.FindObjectOfType<ModelPreviewManagerTestContent>();

            // Taken before any show, as the baseline for the same ray once the model appears.
            bool isHit = Physics.Raycast(uiCameraManger.GetCameraPosition(), testContent.RectTransform1.position - uiCameraManger.GetCameraPosition());

            modelPreviewManager.StartShow(testContent.PreviewMode1, testContent.RectTransform1);
            // Two frames let Update run ResizeModel and place the container before the next ray.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            isHit = Physics.Raycast(uiCameraManger.GetCameraPosition(), testContent.RectTransform1.position - uiCameraManger.GetCameraPosition());

            // Showing the same prefab in another rect returns the current model to the pool and
            // takes a new one, while the container and pivots are reused.
            modelPreviewManager.StartShow(testContent.PreviewMode1, testContent.RectTransform2);
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            isHit = Physics.Raycast(uiCameraManger.GetCameraPosition(), testContent.RectTransform1.position - uiCameraManger.GetCameraPosition());
            isHit = Physics.Raycast(uiCameraManger.GetCameraPosition(), testContent.RectTransform2.position - uiCameraManger.GetCameraPosition());

            // StopShow returns the model but keeps the container, so only the model leaves the
            // ray's path.
            modelPreviewManager.StopShow();

            yield return new WaitForEndOfFrame();

            isHit = Physics.Raycast(uiCameraManger.GetCameraPosition(), testContent.RectTransform1.position - uiCameraManger.GetCameraPosition());

            yield return null;
        }

        [UnityTest]
        public IEnumerator Rotate_Test()
        {
            yield return LoadScene();

            var modelPreviewManager = context.GetBean<IModelPreviewManager>();
            var uiCameraManger = context.GetBean<IUICameraManger>();
            var inputManager = context.GetBean<IInputManager>();
            inputManager.SetSensivity(1);
            var testContent = GameObject.FindObjectOfType<ModelPreviewManagerTestContent>();

            modelPreviewManager.StartShow(testContent.PreviewMode1, testContent.RectTransform1);
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            RaycastHit hit;
            bool isHit = Physics.Raycast(uiCameraManger.GetCameraPosition(), testContent.RectTransform1.position - uiCameraManger.GetCameraPosition(), out hit);

            // The rotation of whatever collider the ray struck is read before and after each input
            // event.
            var lastRotation = hit.collider.transform.rotation;
            // A horizontal event followed by a vertical one exercises yaw, then pitch, each given
            // time to play out along its speed curve.
            inputManager.RaiseInputEvent(InputType.Horizontal, 1, true);
            yield return new WaitForSeconds(1f);

            inputManager.RaiseInputEvent(InputType.Vertical, 1, true);
            lastRotation = hit.collider.transform.rotation;
            yield return new WaitForSeconds(2f);
        }
    }
}
