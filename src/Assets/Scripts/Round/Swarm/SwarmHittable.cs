/*
 * A Hittable that also holds an EnemyID, hidden from the Inspector.
 */
namespace Brarorix.Concept.Round.Swarm
{
    public class SwarmHittable : Hittable
    {
        [UnityEngine.HideInInspector]
        public int EnemyID;
    }
}
