/*
 * Holds a MobDatabase asset reference so scene tests can reach it.
 */
using Brarorix.Concept.Global.MobsData;
using UnityEngine;

public class MobDataTestHelper : MonoBehaviour
{
    public MobDatabase databse;
}
