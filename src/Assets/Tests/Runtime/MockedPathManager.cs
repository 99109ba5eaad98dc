/*
 * A test path manager in which every direction points at EnemyTransform and a sector is simply the
 * integer part of the x coordinate. Setting EnableNotWalkableSector makes sector 1 not walkable
 * and places it at x = 10. Map generation, loading, saving, rebuilding and the init check all
 * throw NotImplementedException, so only the sector, direction and height queries can be used.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Round.Path;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Swarm.Test
{
    public class MockedPathManager : MonoBehaviour, IPathManager, IBean
    {
        public Transform EnemyTransform;
        public bool EnableNotWalkableSector;

        private readonly List<int> sectors = new List<int>();

        public int GetSector(Vector3 position)
        {
            // The cast truncates toward zero, so x = 2.7 gives sector 2 and x = -0.5 gives sector
            // 0. Each new sector is remembered for GetAroundSectorsNonAlloc.
            var sector = (int)position.x;
            if (!sectors.Contains(sector))
                sectors.Add(sector);
            
            return sector;
        }

        public DirectionsMap GenerateMap(Vector3 startPosition, int rowCount, int columCount, float fieldSize)
        {
            throw new NotImplementedException();
        }

        public DirectionsMap LoadMap(string fileName)
        {
            throw new NotImplementedException();
        }

        public void LoadMapAsync(string fileName, Action callback = null)
        {
            throw new NotImplementedException();
        }
        
        public Vector3 GetDirection(Vector3 position)
        {
            // Points from the queried position toward EnemyTransform, and gives a zero vector when
            // the two coincide.
            return (EnemyTransform.position - position).normalized;
        }
    
        public float GetHeight(Vector3 position)
        {
            // Every position reports the enemy transform's height.
            return EnemyTransform.position.y;
        }

        public int[] GetAroundSectors(int sectorIndex)
        {
            // Returns a one-element array holding 0, whatever the index.
            return new int[1];
        }
        
        /// <summary>
        /// Appends without clearing, in this order: the requested sector, every sector recorded by
        /// GetSector (so repeats are possible), then sector 1 while the flag is set.
        /// </summary>
        public void GetAroundSectorsNonAlloc(int sectorIndex, ref List<int> listToFill)
        {
            listToFill.Add(sectorIndex);
            listToFill.AddRange(sectors);

            if (EnableNotWalkableSector)
                listToFill.Add(1);
        }
        
        public void RebuildMapForTarget(Vector3 target)
        {
            throw new NotImplementedException();
        }

        public void RebuildMapAsync(Vector3 newTarget, Action callback = null)
        {
            throw new NotImplementedException();
        }

        public void RebuildMapAsync(Vector3 newTarget, Vector2Int sectorSize, Action callback = null)
        {
            throw new NotImplementedException();
        }
        
        public void SwapDirectionMap()
        {
            throw new NotImplementedException();
        }
        
        public void SaveMapWithName(string fileName, DirectionsMap map)
        {
            throw new NotImplementedException();
        }

        public bool IsSectorWalkable(int sectorId)
        {
            // Only sector 1 is reported as not walkable, and only while the flag is set.
            return EnableNotWalkableSector == false || sectorId != 1;
        }

        public Vector3 GetSectorPosition(int sectorId)
        {
            // The blocked sector sits at x = 10, and every other sector reports the origin.
            if (sectorId == 1 && EnableNotWalkableSector)
                return new Vector3(10f, 0f, 0f);

            return Vector3.zero;
        }

        public float GetSectorSize()
        {
            return 1.5f;
        }

        public bool DirectionsMapInited()
        {
            throw new NotImplementedException();
        }
    }
}
