/*
 * Exposes the chest and head transforms assigned in the Unity inspector as read-only properties
 * for other components to read.
 */
using UnityEngine;

public class BonesHelper : MonoBehaviour
{
    [SerializeField] private Transform chest;
    [SerializeField] private Transform head;

    public Transform Chest {
        get { 
            return chest; 
        } 
    }
    public Transform Head {
        get { 
            return head; 
        } 
    }
}
