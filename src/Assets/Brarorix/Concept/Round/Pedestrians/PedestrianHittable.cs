/*
 * Hittable that also carries an EnemyID, hidden from the inspector.
 */
using Brarorix.Concept.Round.Swarm;


namespace Brarorix.Concept.Round.Pedestrians
{
    public class PedestrianHittable : Hittable
    {
        [UnityEngine.HideInInspector]
        public int EnemyID;
    }
}
