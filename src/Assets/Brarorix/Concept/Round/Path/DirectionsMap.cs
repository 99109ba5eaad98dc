/*
 * Holds a grid of sectors laid over the world's x–z plane and turns a target position into a flow
 * field, where each sector gets a unit direction that leads toward the target around unwalkable
 * sectors. A rebuild runs a breadth-first search from the target sector to give each reached
 * sector a step count. It then derives each sector's direction from its neighbours' counts, with a
 * separate correction next to obstacles. Positions map to sectors by flooring their offset from
 * StartPosition by SectorSize, and sectors are indexed [column, row], with column along x and row
 * along z. Rebuilds write into the Sector objects in place, so readers see directions change
 * without a new map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Round.Path
{
    [System.Serializable]
    public class DirectionsMap
    {
        /// <summary>
        /// Four-way neighbourhood; the breadth-first search spreads only along these, so step
        /// counts are grid-walk distances around obstacles.
        /// </summary>
        private readonly Vector2Int[] neighborsCross = {Vector2Int.up, Vector2Int.down, Vector2Int.right, Vector2Int.left};

        /// <summary>
        /// Eight-way neighbourhood used when correcting directions near obstacles; ties between
        /// equally low neighbours go to later entries, so diagonals win over straight steps.
        /// </summary>
        private readonly Vector2Int[] neighborsAround =
            {Vector2Int.up, Vector2Int.down, Vector2Int.right, Vector2Int.left, Vector2Int.up + Vector2Int.right, Vector2Int.down + Vector2Int.right, Vector2Int.up + Vector2Int.left, Vector2Int.down + Vector2Int.left};

        public readonly float SectorSize;
        public readonly Vector3 StartPosition;
        public readonly Sector[,] Sectors;


        public DirectionsMap(Sector[,] sectors, Vector3 startPos, float sectorSize)
        {
            Sectors = sectors;
            SectorSize = sectorSize;
            StartPosition = startPos;
        }

        /// <summary>
        /// Builds a new grid of the same dimensions filled with each sector's Copy(), keeping
        /// StartPosition and SectorSize; the result has its own array, so assigning sectors in one
        /// map does not touch the other.
        /// </summary>
        public DirectionsMap Copy()
        {
            var directionsMap = new DirectionsMap(new Sector[Sectors.GetLength(0), Sectors.GetLength(1)], StartPosition, SectorSize);
            for (int i = 0; i < Sectors.GetLength(0); i++)
            {
                for (int j = 0; j < Sectors.GetLength(1); j++)
                {
                    directionsMap.Sectors[i, j] = Sectors[i, j].Copy();
                }
            }

            return directionsMap;
        }

        /// <summary>
        /// Returns (columns, rows), also used as the clamping bounds for windowed rebuilds.
        /// </summary>
        public Vector2Int Size()
        {
            return new Vector2Int(ColumnCount(), RowCount());
        }

        public int ColumnCount()
        {
            return Sectors.GetLength(0);
        }

        public int RowCount()
        {
            return Sectors.GetLength(1);
        }

        /// <summary>
        /// Rebuilds only a window around the target; size is in world units and is divided by
        /// SectorSize and truncated into a sector half-extent, so size (10, 6) with SectorSize 2
        /// gives (5, 3).
        /// </summary>
        public void RebuildMapForTarget(Vector3 position, Vector2Int size)
        {
            var targetSector = GetSectorCoordinates(position);
            CalculateDirectionsForMapSectors(targetSector, new Vector2Int((int) (size.x / SectorSize), (int) (size.y / SectorSize)));
        }

        /// <summary>
        /// Rebuilds every sector toward the sector containing position; that sector must lie inside
        /// the map or the search indexes outside its arrays.
        /// </summary>
        public void RebuildMapForTarget(Vector3 position)
        {
            var targetSector = GetSectorCoordinates(position);
            CalculateDirectionsForMapSectors(targetSector);
        }

        /// <summary>
        /// Tests a half-open box on x and z only: the start edge is inside, the far edge is
        /// outside, and y is ignored.
        /// </summary>
        public bool IsPositionInMapRange(Vector3 position)
        {
            var sectorMaxDimension = StartPosition + new Vector3(ColumnCount() * SectorSize, 0, RowCount() * SectorSize);
            return position.x >= StartPosition.x && position.x < sectorMaxDimension.x && position.z >= StartPosition.z && position.z < sectorMaxDimension.z;
        }

        public bool IsCoordinatesInMapRange(Vector2Int vector)
        {
            return IsCoordinatesInMapRange(vector.x, vector.y);
        }

        /// <summary>
        /// Floors the offset from StartPosition, so positions before the origin give negative
        /// coordinates; with origin 0 and SectorSize 2, x 5 and z -1 give (2, -1). No range check
        /// is done here.
        /// </summary>
        public Vector2Int GetSectorCoordinates(Vector3 position)
        {
            int i = Mathf.FloorToInt((position.x - StartPosition.x) / SectorSize);
            int j = Mathf.FloorToInt((position.z - StartPosition.z) / SectorSize);
            return new Vector2Int(i, j);
        }

        /// <summary>
        /// Decodes the id into a sector centre and converts that point back into coordinates.
        /// </summary>
        public Vector2Int GetSectorCoordinates(int id)
        {
            return GetSectorCoordinates(GetSectorCenter(id));
        }

        public int GetSectorId(Vector3 position)
        {
            return GetSectorId(GetSectorCoordinates(position));
        }

        /// <summary>
        /// Encodes coordinates as column × (columns × rows) + row, or -1 outside the map; on a
        /// 100×100 grid, (3, 7) gives 30007.
        /// </summary>
        public int GetSectorId(Vector2Int vector)
        {
            if (!IsCoordinatesInMapRange(vector))
                return -1;
            return vector.x * ColumnCount() * RowCount() + vector.y;
        }

        public Vector3 GetSectorDirection(Vector3 position)
        {
            return GetSectorDirection(GetSectorCoordinates(position));
        }

        public Vector3 GetSectorDirection(Vector2Int vector)
        {
            return GetSectorDirection(vector.x, vector.y);
        }

        public Vector3 GetSectorDirection(int column, int row)
        {
            return GetSector(column, row).Direction;
        }

        /// <summary>
        /// Reverses the id encoding with division and remainder by columns × rows: 30007 on a
        /// 100×100 grid gives column 3, row 7.
        /// </summary>
        public Vector3 GetSectorCenter(int sector)
        {
            int i = sector / (ColumnCount() * RowCount());
            int j = sector % (ColumnCount() * RowCount());
            return GetSectorCenter(i, j);
        }

        public Vector3 GetSectorCenter(Vector3 position)
        {
            return GetSectorCenter(GetSectorCoordinates(position));
        }

        /// <summary>
        /// Centre is StartPosition plus (column + 0.5) sectors along x and (row + 0.5) sectors
        /// along z, keeping StartPosition's y; there is no range check, so any column and row yield
        /// a point.
        /// </summary>
        public Vector3 GetSectorCenter(int column, int row)
        {
            return StartPosition + Vector3.right * column * SectorSize + Vector3.right * SectorSize / 2 + Vector3.forward * row * SectorSize + Vector3.forward * SectorSize / 2;
        }

        public bool GetSectorWalkable(int id)
        {
            var coords = GetSectorCoordinates(id);
            return GetSectorWalkable(coords.x, coords.y);
        }

        public bool GetSectorWalkable(int column, int row)
        {
            return GetSector(column, row).Walkable;
        }

        public float GetSectorHeight(Vector3 position)
        {
            return GetSector(position).Hight;
        }

        public float SetSectorHeight(Vector3 position, float value)
        {
            return GetSector(position).Hight = value;
        }

        public void ChangeSectorWalkable(Vector3 position)
        {
            GetSector(position).ChangeWalkable();
        }

        /// <summary>
        /// The private accessors index Sectors directly with no range check, so the public
        /// position-based getters and setters throw IndexOutOfRangeException for positions outside
        /// the map.
        /// </summary>
        private Sector GetSector(Vector3 position)
        {
            var sectorCoordinates = GetSectorCoordinates(position);
            return Sectors[sectorCoordinates.x, sectorCoordinates.y];
        }

        private Sector GetSector(Vector2Int point)
        {
            return Sectors[point.x, point.y];
        }

        private Sector GetSector(int column, int row)
        {
            return Sectors[column, row];
        }

        private Vector3 GetSectorCenter(Vector2Int vector)
        {
            return GetSectorCenter(vector.x, vector.y);
        }

        /// <summary>
        /// Bounds test shared by id encoding, walkability checks and the neighbour loops.
        /// </summary>
        private bool IsCoordinatesInMapRange(int column, int row)
        {
            return column < ColumnCount() && column >= 0 && row < RowCount() && row >= 0;
        }

        /// <summary>
        /// Outside the map counts as not walkable, so map edges act like walls in the direction
        /// calculations.
        /// </summary>
        private bool IsSectorWalkable(int i, int j)
        {
            return IsCoordinatesInMapRange(i, j) && Sectors[i, j].Walkable;
        }

        /// <summary>
        /// Weights cover the whole grid, so their indices already are grid coordinates and the
        /// offset is zero.
        /// </summary>
        private void CalculateDirectionsForMapSectors(Vector2Int target)
        {
            var weights = GenerateWeightsMap(target);
            CalculateDirections(weights, Vector2Int.zero);
        }

        private void CalculateDirectionsForMapSectors(Vector2Int target, Vector2Int size)
        {
            // The window runs from target − size with width and height 2 × size; target (20, 20)
            // and size (5, 3) give x 15–24 and y 17–22, then ClampToBounds cuts it to the grid.
            var recalcArea = new RectInt(target - size, size * 2);
            recalcArea.ClampToBounds(new RectInt(Vector2Int.zero, Size()));
            var weights = GenerateWeightsMap(target, recalcArea);
            // Weights are local to the window, so its position is passed as the offset that maps
            // them back to grid coordinates.
            CalculateDirections(weights, recalcArea.position);
        }

        /// <summary>
        /// Breadth-first search from the target sector: a cell first reached from a dequeued cell
        /// gets that cell's weight + 1, and its Visited flag stops it from being weighted or queued
        /// again, so the first and shortest route sets its weight.
        /// </summary>
        private WeightCell[,] GenerateWeightsMap(Vector2Int vector)
        {
            var heatMap = new WeightCell[ColumnCount(), RowCount()];

            Queue<Vector2Int> queue = new Queue<Vector2Int>();
            for (int i = 0; i < ColumnCount(); i++)
            {
                for (int j = 0; j < RowCount(); j++)
                {
                    heatMap[i, j] = new WeightCell();
                }
            }

            queue.Enqueue(vector);
            // The target gets weight 0 and is queued without a walkability check.
            heatMap[vector.x, vector.y].SetValues(0);
            while (queue.Count != 0)
            {
                var curPoint = queue.Dequeue();
                for (int i = 0; i < neighborsCross.Length; i++)
                {
                    var neighbourPoint = curPoint + neighborsCross[i];
                    if (!IsCoordinatesInMapRange(neighbourPoint) || heatMap[neighbourPoint.x, neighbourPoint.y].Visited)
                        continue;
                    if (GetSector(neighbourPoint).Walkable)
                    {
                        queue.Enqueue(neighbourPoint);
                    }

                    // Unwalkable neighbours are weighted too, one more than the cell beside them,
                    // but are not queued, so the search never passes through them.
                    heatMap[neighbourPoint.x, neighbourPoint.y].SetValues(heatMap[curPoint.x, curPoint.y].Weight + 1);
                }
            }

            return heatMap;
        }


        /// <summary>
        /// Same search confined to the window, working in local indices (grid coordinates minus
        /// recalcArea.position); returns null when the target falls outside the clamped window,
        /// which makes CalculateDirections leave every direction unchanged.
        /// </summary>
        private WeightCell[,] GenerateWeightsMap(Vector2Int target, RectInt recalcArea)
        {
            if (!recalcArea.Contains(target))
            {
                return null;
            }

            var heatMap = new WeightCell[recalcArea.width, recalcArea.height];

            Queue<Vector2Int> queue = new Queue<Vector2Int>();
            var localTarget = target - recalcArea.position;
            for (int i = 0; i < recalcArea.width; i++)
            {
                for (int j = 0; j < recalcArea.height; j++)
                {
                    heatMap[i, j] = new WeightCell();
                }
            }

            queue.Enqueue(localTarget);
            heatMap[localTarget.x, localTarget.y].SetValues(0);
            while (queue.Count != 0)
            {
                var curPoint = queue.Dequeue();
                for (int i = 0; i < neighborsCross.Length; i++)
                {
                    var neighbourPoint = curPoint + neighborsCross[i];
                    // Shifting back to grid coordinates and testing against the window keeps
                    // neighbours inside the local array bounds.
                    if (!recalcArea.Contains(recalcArea.position + neighbourPoint) || heatMap[neighbourPoint.x, neighbourPoint.y].Visited)
                        continue;
                    if (GetSector(neighbourPoint + recalcArea.position).Walkable)
                    {
                        queue.Enqueue(neighbourPoint);
                    }

                    heatMap[neighbourPoint.x, neighbourPoint.y].SetValues(heatMap[curPoint.x, curPoint.y].Weight + 1);
                }
            }

            return heatMap;
        }

        /// <summary>
        /// Turns weights into a gradient: x compares the three weights in column i − 1 with the
        /// three in column i + 1, z compares row j − 1 with row j + 1, and the vector points toward
        /// the smaller sum, i.e. toward the target. With left 4+4+4 = 12 and right 6+6+6 = 18, x =
        /// −6 and the direction points to −x; y is never set and stays 0.
        /// </summary>
        private void CalculateDirections(WeightCell[,] weights, Vector2Int offset)
        {
            if (weights == null)
                return;
            float left, right;
            int deafault;
            Vector3 direction = Vector3.zero;

            for (int i = 0; i < weights.GetLength(0); i++)
            {
                for (int j = 0; j < weights.GetLength(1); j++)
                {
                    // Neighbours that are off the weight array or unwalkable count as this cell's
                    // own weight, so they neither pull nor push.
                    deafault = weights[i, j].Weight;
                    left = GetWeightForCellInHeatmap(weights, i - 1, j, offset, deafault) +
                           GetWeightForCellInHeatmap(weights, i - 1, j + 1, offset, deafault) +
                           GetWeightForCellInHeatmap(weights, i - 1, j - 1, offset, deafault);

                    right = GetWeightForCellInHeatmap(weights, i + 1, j, offset, deafault) +
                            GetWeightForCellInHeatmap(weights, i + 1, j + 1, offset, deafault) +
                            GetWeightForCellInHeatmap(weights, i + 1, j - 1, offset, deafault);
                    direction.x = left - right;

                    left = GetWeightForCellInHeatmap(weights, i, j - 1, offset, deafault) +
                           GetWeightForCellInHeatmap(weights, i + 1, j - 1, offset, deafault) +
                           GetWeightForCellInHeatmap(weights, i - 1, j - 1, offset, deafault);

                    right = GetWeightForCellInHeatmap(weights, i, j + 1, offset, deafault) +
                            GetWeightForCellInHeatmap(weights, i + 1, j + 1, offset, deafault) +
                            GetWeightForCellInHeatmap(weights, i - 1, j + 1, offset, deafault);
                    direction.z = left - right;

                    // Vector3.Normalize leaves a near-zero vector at zero, as when opposing sums
                    // are equal.
                    direction.Normalize();

                    CheckAndFixLocalOptima(weights, i, j, offset, ref direction);

                    // Written into the sector at grid coordinates, so a windowed rebuild changes
                    // only sectors inside the window.
                    GetSector(i + offset.x, j + offset.y).Direction = direction;
                }
            }
        }

        /// <summary>
        /// Bounds are checked against the local weight array, walkability against the grid through
        /// offset.
        /// </summary>
        private float GetWeightForCellInHeatmap(WeightCell[,] map, int column, int row, Vector2Int offset, int defaultWeight)
        {
            bool isInMap = map.GetLength(0) > column && map.GetLength(1) > row && column >= 0 && row >= 0;
            return !isInMap || !IsSectorWalkable(column + offset.x, row + offset.y) ? defaultWeight : map[column, row].Weight;
        }

        /// <summary>
        /// Acts only when at least one of the eight surrounding sectors is unwalkable or off the
        /// map, so every sector on the map edge goes through it. It then points straight at the
        /// lowest-weighted walkable neighbour inside the weight array, with own weight + 10 as the
        /// starting bound; if none qualifies, the direction falls back to the first entry, up,
        /// which is +z.
        /// </summary>
        private void CheckAndFixLocalOptima(WeightCell[,] map, int i, int j, Vector2Int offset, ref Vector3 direction)
        {
            bool aroundLeftNotWalkable = false;
            int iMin = 0;
            for (iMin = 0; iMin < neighborsAround.Length; iMin++)
            {
                if (!IsSectorWalkable(offset.x + i + neighborsAround[iMin].x, offset.y + j + neighborsAround[iMin].y))
                {
                    aroundLeftNotWalkable = true;
                    break;
                }
            }

            if (!aroundLeftNotWalkable)
                return;

            var min = map[i, j].Weight + 10;
            var lowOptima = neighborsAround[0];
            for (int k = 0; k < neighborsAround.Length; k++)
            {
                int iK = i + neighborsAround[k].x;
                int jK = j + neighborsAround[k].y;
                bool isInMap = map.GetLength(0) > iK && map.GetLength(1) > jK && iK >= 0 && jK >= 0;

                // Using <= lets a later entry with an equal weight replace an earlier one.
                if (isInMap &&
                    IsSectorWalkable(iK + offset.x, jK + offset.y) && map[iK, jK].Weight <= min)
                {
                    min = map[iK, jK].Weight;
                    lowOptima = neighborsAround[k];
                }
            }

            // Neighbour offset (x, y) becomes world (x, z); a diagonal normalizes to about (0.71,
            // 0, 0.71).
            direction.x = lowOptima.x;
            direction.z = lowOptima.y;
            direction.Normalize();
            // The 0.5 threshold catches both straight (1) and diagonal (0.71) components; a
            // component whose orthogonal neighbour on that axis is an unwalkable in-map sector is
            // zeroed, so (0.71, 0, 0.71) with the +x sector blocked becomes (0, 0, 1) after
            // normalizing and slides along the wall.
            if ((direction.x > .5 && IsCoordinatesInMapRange(i + 1 + offset.x, j + offset.y) && !Sectors[i + 1 + offset.x, j + offset.y].Walkable)
                || (direction.x < -.5 && IsCoordinatesInMapRange(i - 1 + offset.x, j + offset.y) && !Sectors[i - 1 + offset.x, j + offset.y].Walkable))

            {
                direction.x = 0;
            }

            if ((direction.z > .5 && IsCoordinatesInMapRange(i + offset.x, j + 1 + offset.y) && !Sectors[i + offset.x, j + 1 + offset.y].Walkable)
                || (direction.z < -.5 && IsCoordinatesInMapRange(i + offset.x, j - 1 + offset.y) && !Sectors[i + offset.x, j - 1 + offset.y].Walkable))

            {
                direction.z = 0;
            }

            direction.Normalize();
        }
    }
}
