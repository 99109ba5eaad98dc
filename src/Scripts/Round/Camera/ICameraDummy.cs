/*
 * Camera dummy bean: checks whether a posture toward a position is clear, returning the max
 * offset, gets and sets the CameraPosture, and changes size and near-plane offset.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Camera
{
    public interface ICameraDummy : IBean
    {
        bool PostureIsClear(Vector3 targetPosition, out float maxOffset);

        void SetPosture(CameraPosture posture);

        CameraPosture GetPosture();

        void ChangeSize(float halfWidth, float halfHeight);

        float GetSize();

        void ChangeNearPlaneOffset(float offset);
    }
}
