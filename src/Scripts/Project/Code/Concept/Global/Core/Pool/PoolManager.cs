/*
 * Three maps share the state: storages holds each prefab's storage, itemsInUse maps a handed-out
 * instance to its prefab, and useCounts counts how often each instance was handed out. GetFromPool
 * takes a stored instance or makes a new one. ReturnToPool runs the before-return events and parks
 * the instance again. ReturnToPoolWithDelay compares use counts, so a late return never takes back
 * an instance that was handed out again in the meantime.
 */
using System.Collections;
using System.Collections.Generic;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Concept.Common.Pool
{
    /// <summary>
    /// Keeps the instances of each prefab: the stored ones lie under an inactive "[prefab]_Pool" object of its own,
    /// so they do not run; an instance handed out is placed at the root of the active scene, which it leaves with,
    /// and activated, and is deactivated and stored again when it is returned.
    /// </summary>
    [Singleton]
    public class PoolManager : MonoBehaviour, IPoolManager
    {
        private readonly Dictionary<GameObject, Transform> storages = new Dictionary<GameObject, Transform>();
        private readonly Dictionary<GameObject, GameObject> itemsInUse = new Dictionary<GameObject, GameObject>();
        private readonly Dictionary<GameObject, int> useCounts = new Dictionary<GameObject, int>();
        private readonly PoolEventProcessor beforeReturnEventProcessor = new PoolEventProcessor();

        public void InitPoolingPrefab(GameObject prefab, int initialCount = 2)
        {
            Transform storage = GetStorage(prefab);
            // This only tops the storage up. With 3 stored and initialCount 2, nothing is made,
            // and instances in use are not counted.
            for (int i = storage.childCount; i < initialCount; i++)
            {
                Instantiate(prefab, storage);
            }
        }

        public T GetFromPool<T>(T prefabComponent) where T : Component
        {
            return GetFromPool(prefabComponent.gameObject).GetComponent<T>();
        }

        public T GetFromPool<T>(T prefabComponent, Vector3 position, Quaternion rotation) where T : Component
        {
            return GetFromPool(prefabComponent.gameObject, position, rotation).GetComponent<T>();
        }

        public GameObject GetFromPool(GameObject prefab)
        {
            return GetFromPool(prefab, prefab.transform.position, prefab.transform.rotation);
        }

        public GameObject GetFromPool(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            Transform storage = GetStorage(prefab);
            // It takes the last child, which is the instance returned most recently.
            GameObject pooledObject = storage.childCount > 0
                ? storage.GetChild(storage.childCount - 1).gameObject
                : Instantiate(prefab, storage);

            // Detaching from the inactive storage would activate the object at its old place.
            // Setting it inactive first means OnEnable runs once, after the position and rotation
            // are set.
            pooledObject.SetActive(false);
            pooledObject.transform.SetParent(null, false);
            // MoveGameObjectToScene needs a root object, which is why SetParent(null) comes first.
            // The instance is then unloaded with the active scene.
            SceneManager.MoveGameObjectToScene(pooledObject, SceneManager.GetActiveScene());
            pooledObject.transform.position = position;
            pooledObject.transform.rotation = rotation;
            itemsInUse.Add(pooledObject, prefab);
            int useCount;
            // A new instance reads 0 here. The count never goes down, so every hand-out gets a new
            // number.
            useCounts.TryGetValue(pooledObject, out useCount);
            useCounts[pooledObject] = useCount + 1;
            pooledObject.SetActive(true);
            return pooledObject;
        }

        public bool ReturnToPool(Component objComponent)
        {
            return ReturnToPool(objComponent.gameObject);
        }

        public bool ReturnToPool(GameObject obj)
        {
            GameObject prefab;
            // Returns false for null, a destroyed object, an object this pool never handed out, or
            // one already returned.
            if (obj == null || !itemsInUse.TryGetValue(obj, out prefab))
            {
                return false;
            }

            // The events run while the object is still active and in its scene, before it is
            // parked.
            beforeReturnEventProcessor.InvokeEvents(obj);
            obj.SetActive(false);
            itemsInUse.Remove(obj);
            // It goes back under its own prefab's inactive storage, which moves it into the pool's
            // scene and keeps it from running.
            obj.transform.SetParent(storages[prefab], false);
            return true;
        }

        public bool ReturnToPoolWithDelay(Component objComponent, float timeDelay)
        {
            return ReturnToPoolWithDelay(objComponent.gameObject, timeDelay);
        }

        public bool ReturnToPoolWithDelay(GameObject obj, float timeDelay)
        {
            if (obj == null || !itemsInUse.ContainsKey(obj))
            {
                return false;
            }

            // The coroutine runs on this component, so it stops if the PoolManager's object is
            // deactivated or destroyed.
            StartCoroutine(ReturnWithDelay(obj, timeDelay));
            return true;
        }

        public bool AddBeforeReturnEvent(GameObject obj, PoolEventProcessor.PoolEvent poolEvent)
        {
            // Only an instance now in use can take an event. ReturnToPool runs it.
            if (obj == null || !itemsInUse.ContainsKey(obj))
            {
                return false;
            }

            beforeReturnEventProcessor.AddEvent(obj, poolEvent);
            return true;
        }

        public GameObject PrefabOf(GameObject obj)
        {
            GameObject prefab;
            // Gives null for an instance in storage or one this pool does not know.
            return obj != null && itemsInUse.TryGetValue(obj, out prefab) ? prefab : null;
        }

        private Transform GetStorage(GameObject prefab)
        {
            Transform storage;
            if (!storages.TryGetValue(prefab, out storage))
            {
                storage = new GameObject(prefab.name + "_Pool").transform;
                // The storage is inactive, so every child stays inactive whatever its own active
                // flag is.
                storage.gameObject.SetActive(false);
                storage.SetParent(transform, false);
                storages.Add(prefab, storage);
            }
            return storage;
        }

        private IEnumerator ReturnWithDelay(GameObject obj, float timeDelay)
        {
            int useCount;
            // Example: the instance is on its 3rd hand-out and gets a 2 s delay. If it is returned
            // and handed out again within those 2 s, the count becomes 4 and this return is
            // dropped. If it was only returned, the counts match, but ReturnToPool finds it not in
            // use and does nothing.
            useCounts.TryGetValue(obj, out useCount);
            yield return new WaitForSeconds(timeDelay);
            int currentUseCount;
            if (useCounts.TryGetValue(obj, out currentUseCount) && currentUseCount == useCount)
            {
                ReturnToPool(obj);
            }
        }
    }
}
