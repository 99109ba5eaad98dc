/*
 * Pooling contract. A prefab is registered with a starting count, instances are taken and
 * returned, and PrefabOf maps an instance back to its prefab.
 */
using UnityEngine;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Common.Pool
{

    public interface IPoolManager : IBean 
    {
        /// <summary>
        /// initialCount defaults to 2 instances.
        /// </summary>
        void InitPoolingPrefab(GameObject prefab, int initialCount = 2);

        T GetFromPool<T>(T prefabComponent) where T : Component;
        T GetFromPool<T>(T prefabComponent, Vector3 position, Quaternion rotation) where T : Component;
        GameObject GetFromPool(GameObject prefab);
        GameObject GetFromPool(GameObject prefab, Vector3 position, Quaternion rotation);

        /// <summary>
        /// Each return method reports its result as a bool. The delayed forms take the delay as a
        /// float.
        /// </summary>
        bool ReturnToPool(Component objComponent);
        bool ReturnToPool(GameObject obj);
        
        bool ReturnToPoolWithDelay(Component objComponent, float timeDelay);
        bool ReturnToPoolWithDelay(GameObject obj, float timeDelay);
        
        /// <summary>
        /// Attaches a PoolEventProcessor.PoolEvent to an instance and reports success as a bool.
        /// </summary>
        bool AddBeforeReturnEvent(GameObject obj, PoolEventProcessor.PoolEvent poolEvent);
        
        GameObject PrefabOf(GameObject obj);
    }

}
