/*
 * Draws editor gizmos for a DirectionsMap. Each sector can show a wire cube coloured by
 * walkability, a ray along its stored direction and a small cube raised to its height, and each of
 * these layers has its own flag. SetNewMap supplies the map. On the first draw after SetDirty,
 * DrawVectorMap reads every column and row into a cached list of Sector snapshots, and later gizmo
 * passes draw from that cache instead of querying the map. Sectors whose horizontal distance from
 * the world origin exceeds ViewDistance are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Round.Path
{
    public class DirectionsMapPainter : MonoBehaviour
    {
        public PathManager PathManager;

        public GameObject Pointer;

        public bool DrawFields;
        public bool DrawDirection;
        public bool DrawHeights;

        public Color NotWalkableColor = Color.red;
        public Color WalkableColor = Color.white;

        public float ViewDistance = 50f;

        private DirectionsMap directionsMap;

        /// <summary>
        /// Snapshot of the map built by DrawVectorMap. It stays unchanged until isDirty is set
        /// again, so edits to the map, or a new map from SetNewMap, appear only after SetDirty.
        /// </summary>
        private readonly List<Sector> cashedSectors = new List<Sector>();

        private Color currentColor = Color.clear;

        private bool isDirty = true;

        public void SetNewMap(DirectionsMap newDirectionsMap)
        {
            directionsMap = newDirectionsMap;
        }

        [ContextMenu("Reset")]
        public void SetDirty()
        {
            isDirty = true;
        }

        /// <summary>
        /// Per-sector copy held in the cache. Inside this class the name refers to this struct, not
        /// to the serializable Sector class of the namespace.
        /// </summary>
        private struct Sector
        {
            public Vector3 Position;
            public float Height;
            public bool IsWalkable;
            public Vector3 Direction;
        }

        private void OnDrawGizmos()
        {
            if (directionsMap != null)
            {
                if (directionsMap.Sectors != null)
                {
                    DrawVectorMap();
                }
            }
        }

        private void DrawVectorMap()
        {
            if (isDirty)
            {
                isDirty = false;
                // Clearing before refilling keeps one entry per column and row pair, added column
                // by column.
                cashedSectors.Clear();

                for (var i = 0; i < directionsMap.ColumnCount(); i++)
                {
                    for (var j = 0; j < directionsMap.RowCount(); j++)
                    {
                        var pos = directionsMap.GetSectorCenter(i, j);
                        cashedSectors.Add(new Sector
                        {
                            Position = pos,
                            IsWalkable = directionsMap.GetSectorWalkable(i, j),
                            Height = directionsMap.GetSectorHeight(pos),
                            Direction = directionsMap.GetSectorDirection(i, j)
                        });
                    }
                }
            }

            // Distance is measured from the world origin with y set to zero, so only x and z
            // count. A sector centred at (30, 5, 40) lies 50 away and is still drawn at the
            // default ViewDistance of 50, while one at (30, 5, 41) is skipped.
            var viewCenter = Vector3.zero;

            for (int i = 0; i < cashedSectors.Count; i++)
            {
                var sector = cashedSectors[i];
                var pos = sector.Position;
                pos.y = 0;

                if (Vector3.Distance(viewCenter, pos) > ViewDistance)
                {
                    continue;
                }

                DrawMapFieldOnGizmos(sector.Position, sector.IsWalkable, directionsMap.SectorSize);
                DrawDirectionForField(sector.Position, sector.Direction, sector.IsWalkable);
                // The height cube has half the sector's side and sits height units above the
                // sector centre. With SectorSize 2 and height 1.5, it is a cube of side 1 placed
                // 1.5 above the centre.
                DrawHeightForField(sector.Position, sector.Height, directionsMap.SectorSize / 2, sector.IsWalkable);
            }
        }

        private void DrawMapFieldOnGizmos(Vector3 position, bool walkable, float size)
        {
            if (DrawFields)
            {
                currentColor = !walkable ? NotWalkableColor : WalkableColor;

                Gizmos.color = currentColor;

                Gizmos.DrawWireCube(position, Vector3.one * size);
            }
        }

        private void DrawDirectionForField(Vector3 position, Vector3 direction, bool walkable)
        {
            if (DrawDirection)
            {
                currentColor = !walkable ? NotWalkableColor : WalkableColor;

                Gizmos.color = currentColor;

                Debug.DrawRay(position, direction, currentColor);
            }
        }

        private void DrawHeightForField(Vector3 position, float height, float size, bool walkable)
        {
            if (DrawHeights)
            {
                currentColor = !walkable ? NotWalkableColor : WalkableColor;

                Gizmos.color = currentColor;

                var startPos = position + Vector3.up * height;

                Gizmos.DrawCube(startPos, Vector3.one * size);
            }
        }
    }
}
