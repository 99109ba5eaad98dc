/*
 * Serializable per-cell data for a directions map: whether the cell is walkable, its direction
 * vector and its height. Copy returns a new Sector holding the same three values, and
 * ChangeWalkable flips walkability.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Path
{
    [System.Serializable]
    public class Sector
    {
        public bool Walkable;

        public Vector3 Direction;

        public float Hight;

        public Sector(bool walkable, float hight)
        {
            Walkable = walkable;
            Hight = hight;
        }
        
        public void ChangeWalkable()
        {
            Walkable = !Walkable;
        }
        
        public Sector Copy()
        {
            var sector = new Sector(Walkable, Hight);

            sector.Direction = Direction;

            return sector;
        }
    }
}
