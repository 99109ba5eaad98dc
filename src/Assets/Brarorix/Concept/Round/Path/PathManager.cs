/*
 * Owns the loaded direction map and answers position and sector queries from it, while rebuilds
 * toward a new target can run on a background worker. Two maps are kept: directionsMap serves the
 * getters, and directionsMapForCalculationsInExternalThread is where background rebuilds write.
 * When a rebuild finishes, the served map is replaced by a copy of the worker map or the two are
 * swapped, and the callback is posted back to the main thread. Maps are parsed from JSON text
 * assets by a JSONSerializer component set up in PostResolved. A map must be loaded before any
 * query or rebuild, since those call straight into the map fields.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.ExternalThreadExecuter;
using Brarorix.Concept.Global.MainThread;
using Brarorix.Injectro.Core;
using UnityEngine;


namespace Brarorix.Concept.Round.Path
{
    [Singleton]
    public class PathManager : MonoBehaviour, IPathManager, IPostResolved
    {
        /// <summary>
        /// The 24 offsets of the 5×5 block around a sector minus its centre: the eight adjacent
        /// ones first, then the ring two sectors out.
        /// </summary>
        private readonly Vector2Int[] indexesAround =
        {
            new Vector2Int(1, 0), new Vector2Int(-1, 0), new Vector2Int(0, 1), new Vector2Int(0, -1), new Vector2Int(1, 1), new Vector2Int(-1, -1),
            new Vector2Int(-1, 1), new Vector2Int(1, -1),
            new Vector2Int(-2, 2), new Vector2Int(-1, 2), new Vector2Int(0, 2), new Vector2Int(1, 2), new Vector2Int(2, 2), new Vector2Int(2, 1), new Vector2Int(2, 0),
            new Vector2Int(2, -1), new Vector2Int(2, -2), new Vector2Int(1, -2), new Vector2Int(0, -2),
            new Vector2Int(-1, -2), new Vector2Int(-2, -2), new Vector2Int(-2, -1), new Vector2Int(-2, 0), new Vector2Int(-2, 1)
        };

        /// <summary>
        /// Held around the map reference update at the end of each background rebuild, so two
        /// rebuilds finishing together cannot interleave it.
        /// </summary>
        private readonly object synchRoot = new object();

        private const string jsonSuffix = ".json";
        private DirectionsMap directionsMap;
        /// <summary>
        /// Scratch map for background rebuilds, kept apart so the served map is not rewritten while
        /// a rebuild runs.
        /// </summary>
        private DirectionsMap directionsMapForCalculationsInExternalThread;

        [Inject]
        private IExternalThreadExecuter externalThreadExecuter;

        [Inject]
        private IMainThreadExecutor mainThreadExecutor;

        private JSONSerializer serializer;

        private const string PathToResourceFolder = "Assets/Brarorix/Concept/Round/Path/Resources/";

        public void PostResolved()
        {
            SetSerializer();
        }

        /// <summary>
        /// Builds a flat map of walkable sectors at height 0, indexed [column, row]; it does not
        /// become the served map.
        /// </summary>
        public DirectionsMap GenerateMap(Vector3 startPosition, int rowCount, int columCount, float fieldSize)
        {
            float height = 0;
            Vector3 offset = Vector3.zero;
            var lastGeneratedSectors = new Sector[columCount, rowCount];

            startPosition += offset;
            for (int j = 0; j < columCount; j++)
            {
                for (int k = 0; k < rowCount; k++)
                {
                    var currentPoint = new Sector(true, height);
                    lastGeneratedSectors[j, k] = currentPoint;
                }
            }

            return new DirectionsMap(lastGeneratedSectors, startPosition, fieldSize);
        }

        public void SaveMapWithName(string fileName, DirectionsMap map)
        {
        }

        /// <summary>
        /// fileName is a Resources path; loads synchronously, makes the result the served map and
        /// gives the worker its own copy.
        /// </summary>
        public DirectionsMap LoadMap(string fileName)
        {
            var jsonMap = LoadMapTextAsset(fileName);
            this.directionsMap = DeserializeMap(jsonMap);
            directionsMapForCalculationsInExternalThread = directionsMap.Copy();

            return directionsMap;
        }

        /// <summary>
        /// The text asset is read on the calling thread and only parsing runs on the worker; the
        /// map fields are assigned and the callback invoked back on the main thread. serializer
        /// must already be set, since this path does not call SetSerializer.
        /// </summary>
        public void LoadMapAsync(string fileName, Action callback)
        {
            var jsonMap = Resources.Load<TextAsset>(fileName).ToString();
            externalThreadExecuter.Run(info =>
            {
                var map = DeserializeMap(jsonMap);
                mainThreadExecutor.Run(() =>
                {
                    directionsMap = map;
                    directionsMapForCalculationsInExternalThread = directionsMap.Copy();
                    callback?.Invoke();
                });
            });
        }

        /// <summary>
        /// Rebuilds the served map in place on the calling thread; the worker map is left as it was
        /// until a background rebuild replaces the served map.
        /// </summary>
        public void RebuildMapForTarget(Vector3 target)
        {
            directionsMap.RebuildMapForTarget(target);
        }

        /// <summary>
        /// After the worker map is rebuilt, the served map becomes a fresh copy of it, so the
        /// worker keeps its own grid for the next rebuild.
        /// </summary>
        public void RebuildMapAsync(Vector3 target, Action callback)
        {
            externalThreadExecuter.Run(delegate(ExternalThreadExecuter.ExecuteInfo info)
            {
                directionsMapForCalculationsInExternalThread.RebuildMapForTarget(target);

                lock (synchRoot)
                {
                    SynchDirectionMaps();
                }

                mainThreadExecutor.Run(() => { callback?.Invoke(); });
            });
        }

        /// <summary>
        /// Here the maps are swapped instead of copied, so the next rebuild writes into the
        /// previously served map, which holds directions from before this one.
        /// </summary>
        public void RebuildMapAsync(Vector3 target, Vector2Int sectorSize, Action callback)
        {
            externalThreadExecuter.Run(delegate(ExternalThreadExecuter.ExecuteInfo info)
            {
                directionsMapForCalculationsInExternalThread.RebuildMapForTarget(target, sectorSize);

                lock (synchRoot)
                {
                    SwapDirectionMaps();
                }

                mainThreadExecutor.Run(() => { callback?.Invoke(); });
            });
        }

        public bool DirectionsMapInited()
        {
            return directionsMap != null && directionsMapForCalculationsInExternalThread != null;
        }

        public Vector3 GetDirection(Vector3 position)
        {
            return directionsMap.GetSectorDirection(position);
        }

        public float GetHeight(Vector3 position)
        {
            return directionsMap.GetSectorHeight(position);
        }

        public int GetSector(Vector3 position)
        {
            return directionsMap.GetSectorId(position);
        }

        public int[] GetAroundSectors(int id)
        {
            List<int> neighbours = new List<int>();
            GetAroundSectorsNonAlloc(id, ref neighbours);
            return neighbours.ToArray();
        }
        
        /// <summary>
        /// Appends up to 24 ids without clearing the list, skipping offsets outside the map; the
        /// centre id is decoded back into coordinates first.
        /// </summary>
        public void GetAroundSectorsNonAlloc(int id, ref List<int> listToFill)
        {
            var curPoint = directionsMap.GetSectorCoordinates(id);
            for (int i = 0; i < indexesAround.Length; i++)
            {
                if (directionsMap.IsCoordinatesInMapRange(curPoint + indexesAround[i]))
                {
                    listToFill.Add(directionsMap.GetSectorId(curPoint + indexesAround[i]));
                }
            }
        }

        public bool IsSectorWalkable(int sectorId)
        {
            return directionsMap.GetSectorWalkable(sectorId);
        }

        public Vector3 GetSectorPosition(int sectorId)
        {
            return directionsMap.GetSectorCenter(sectorId);
        }

        public float GetSectorSize()
        {
            return directionsMap.SectorSize;
        }

        /// <summary>
        /// Reuses a JSONSerializer on the same GameObject, adding one if none exists.
        /// </summary>
        private void SetSerializer()
        {
            serializer = GetComponent<JSONSerializer>();
            if (!serializer)
            {
                serializer = gameObject.AddComponent<JSONSerializer>();
            }
        }

        private void SwapDirectionMaps()
        {
            var m = directionsMap;
            directionsMap = directionsMapForCalculationsInExternalThread;
            directionsMapForCalculationsInExternalThread = m;
        }

        private void SynchDirectionMaps()
        {
            directionsMap = directionsMapForCalculationsInExternalThread.Copy();
        }


        private string LoadMapTextAsset(string fileName)
        {
            if (!serializer)
            {
                SetSerializer();
            }

            return Resources.Load<TextAsset>(fileName).ToString();
        }

        private DirectionsMap DeserializeMap(string jsonMap)
        {
            var dictionaryMap = serializer.Deserialize<Dictionary<int, Sector[]>>(jsonMap);
            return ConverDictionaryInVectorMap(dictionaryMap);
        }

        /// <summary>
        /// Save format: one entry per column, keyed by column index and holding that column's
        /// sectors in row order, plus an entry keyed ColumnCount() + 1 whose four sectors carry
        /// StartPosition x, y, z and SectorSize in their Hight fields.
        /// </summary>
        private Dictionary<int, Sector[]> ConverMapForSave(DirectionsMap map)
        {
            var dictionaryMap = new Dictionary<int, Sector[]>();
            var lstSector = new List<Sector>();
            for (int i = 0; i < map.ColumnCount(); i++)
            {
                for (int j = 0; j < map.RowCount(); j++)
                {
                    lstSector.Add(map.Sectors[i, j]);
                }

                dictionaryMap.Add(i, lstSector.ToArray());
                lstSector.Clear();
            }

            dictionaryMap.Add(map.ColumnCount() + 1, new[]
            {
                new Sector(false, map.StartPosition.x), new Sector(false, map.StartPosition.y), new Sector(false, map.StartPosition.z),
                new Sector(false, map.SectorSize)
            });
            return dictionaryMap;
        }

        /// <summary>
        /// Reads that format back: the entry count minus one is the column count, entry 0's length
        /// is the row count, and the entry keyed by the total count (columns + 1) holds origin and
        /// sector size.
        /// </summary>
        private DirectionsMap ConverDictionaryInVectorMap(Dictionary<int, Sector[]> dictionaryMap)
        {
            var map = new Sector[dictionaryMap.Count - 1, dictionaryMap[0].Length];
            var position = Vector3.zero;
            position.x = dictionaryMap[dictionaryMap.Count][0].Hight;
            position.y = dictionaryMap[dictionaryMap.Count][1].Hight;
            position.z = dictionaryMap[dictionaryMap.Count][2].Hight;
            var size = dictionaryMap[dictionaryMap.Count][3].Hight;
            for (int i = 0; i < dictionaryMap.Count - 1; i++)
            {
                for (int j = 0; j < dictionaryMap[i].Length; j++)
                {
                    map[i, j] = dictionaryMap[i][j];
                }
            }

            return new DirectionsMap(map, position, size);
        }
    }
}
