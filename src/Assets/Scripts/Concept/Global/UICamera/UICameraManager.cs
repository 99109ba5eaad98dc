/*
 * Exposes the UI camera's position and right vector through a transform cached in PostResolved, so
 * both getters need PostResolved to have run first.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.UICamera
{
    public class UICameraManager : MonoBehaviour, IUICameraManger, IPostResolved
    {
        [SerializeField] private Camera uiCamera;
        private Transform cameraTransform;

        public Vector3 GetCameraPosition()
        {
            return cameraTransform.position;
        }

        public Vector3 GetCameraRightDirection()
        {
            return cameraTransform.right;
        }

        public void PostResolved()
        {
            cameraTransform = uiCamera.transform;
        }
    }
}
