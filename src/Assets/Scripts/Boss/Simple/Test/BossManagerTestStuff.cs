/*
 * Scene component holding the spawn point, boss, boss model and route points that the boss manager
 * tests read.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Boss.Test
{
    public class BossManagerTestStuff : MonoBehaviour
    {
        public Transform SpawnPoint;
        public BaseBoss Boss;
        public GameObject SimpleBossModel;
        public Transform[] Rout;
    }
}
