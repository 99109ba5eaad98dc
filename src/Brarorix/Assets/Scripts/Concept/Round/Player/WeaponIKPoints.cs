/*
 * Groups the transforms that mark the right hand, right elbow, left hand and weapon pivot
 * positions for IK.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Player
{
    public class WeaponIKPoints : MonoBehaviour
    {
        public Transform RightHandPoint;
        public Transform RightElbowPoint;
        public Transform LeftHandPoint;

        public Transform WeaponPivot;
    }
	
}
