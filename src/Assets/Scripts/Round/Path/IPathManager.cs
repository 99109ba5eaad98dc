/*
 * Declares the path bean built around a DirectionsMap of sectors: a map is generated from a grid
 * spec or loaded from a file, and can be saved by name. Callers then query it by position for a
 * sector, direction or height, and rebuild it toward a new target.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.Path
{
	public interface IPathManager : IBean
	{
	    DirectionsMap GenerateMap(Vector3 startPosition, int rowCount, int columCount, float fieldSize);

        DirectionsMap LoadMap(string fileName);
        void LoadMapAsync(string fileName, Action callback);
        Vector3 GetDirection(Vector3 position);
        float GetHeight(Vector3 position);

        int[] GetAroundSectors(int id);
        int GetSector(Vector3 position);
        /// <summary>
        /// Fills a list the caller supplies, unlike GetAroundSectors, which returns an array.
        /// </summary>
        void GetAroundSectorsNonAlloc(int id, ref List<int> listToFill);

        void RebuildMapForTarget(Vector3 target);
        void RebuildMapAsync(Vector3 newTarget, Action callback = null);
        void RebuildMapAsync(Vector3 newTarget, Vector2Int sectorSize, Action callback = null);

        void SaveMapWithName(string fileName, DirectionsMap map);

        bool IsSectorWalkable(int sectorId);
        Vector3 GetSectorPosition(int sectorId);

        float GetSectorSize();

        bool DirectionsMapInited();
	}
}
