/*
 * Holds a mutable position and rotation pair that the camera manager, the behaviours and the dummy
 * pass between each other, and eases one such pair toward another based on frame time.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Camera
{
    /// <summary>
    /// Reference type: holders that mutate an instance in place need their own copy from the copy
    /// constructor.
    /// </summary>
    public class CameraPosture
    {
        public Vector3 position;
        public Quaternion rotation;

        public CameraPosture()
        {
        }

        public CameraPosture(CameraPosture incPosture)
        {
            position = incPosture.position;
            rotation = incPosture.rotation;
        }

        public CameraPosture(Vector3 incPosition, Quaternion incRotation)
        {
            position = incPosition;
            rotation = incRotation;
        }

        public void Set(Vector3 incPosition, Quaternion incRotation)
        {
            position = incPosition;
            rotation = incRotation;
        }

        public void Set(CameraPosture otherPosture)
        {
            position = otherPosture.position;
            rotation = otherPosture.rotation;
        }

        /// <summary>
        /// The blend factor is speed × deltaTime, which Unity's Lerp clamps to 0..1. With speed 1
        /// at 60 fps, each call covers about 1.7% of the remaining gap, so repeated calls ease
        /// toward endPosture; each call returns a new instance.
        /// </summary>
        public static CameraPosture Lerp(CameraPosture startPosture, CameraPosture endPosture, float positionLerpSpeed, float rotationLerpSpeed)
        {
            var desiredPosition = Vector3.Lerp(startPosture.position, endPosture.position, positionLerpSpeed * Time.deltaTime);
            var desiredRotation = Quaternion.Lerp(startPosture.rotation, endPosture.rotation, rotationLerpSpeed * Time.deltaTime);

            return new CameraPosture(desiredPosition, desiredRotation);
        }
    }
}
