/*
 * Dependency-injection container for Unity that also pools prototype game objects. At startup
 * InitBeans builds one pool per prototype prefab, then collects singleton beans from instantiated
 * prefabs, preset objects and scene roots carrying a [Singleton] component. It registers each
 * singleton under every bean type it exposes, fills their [Inject] fields, runs PostResolved in
 * dependency order and finally activates their objects. GetFromPool hands out an inactive instance
 * with its own local context, optionally linked under a master object, injected, post-resolved and
 * then activated; ReturnBean undoes this, returning slave objects first. Bean lookups climb from
 * an object's local context through its masters into the singleton context, then the global
 * context and mocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace Brarorix.Injectro.Core {
	public class BaseInjectroContext : MonoBehaviour, InjectroContext, IBean {
		/// <summary>
		/// Types that never become lookup keys. GetBeanTypes stops its base-class walk at the first
		/// of these and drops them from the interface list, so a bean is never registered under
		/// MonoBehaviour, the bare IBean marker or the lifecycle callback interfaces.
		/// </summary>
		private static readonly HashSet<Type> IgnoredTypes = new HashSet<Type> {
			typeof (MonoBehaviour),
			typeof (Component),
			typeof (IPreReturned),
			typeof (IPostResolved),
			typeof (IKnowALoss),
			typeof (IBean)
		};

		/// <summary>
		/// Instance fields of either visibility, used to find [Inject] fields on a bean's runtime
		/// type. GetFields with these flags does not return private fields declared in base
		/// classes; InjectBeanFields picks those up by walking BaseType.
		/// </summary>
		private static readonly BindingFlags IocFieldsFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// Instantiated once under this context at startup, and every IBean in their hierarchy
		/// becomes a singleton. They are expected to be inactive so no component runs before
		/// injection.
		/// </summary>
		public List<GameObject> SingletonBeanPrefabs;
		/// <summary>
		/// Existing objects whose IBean components are registered as singletons as they are,
		/// without instantiating.
		/// </summary>
		public List<GameObject> SingletonBeanPresetObjects;
		/// <summary>
		/// Each entry gets its own pool at startup, named after the prefab.
		/// </summary>
		public List<GameObject> PrototypeBeanPrefabs;

		/// <summary>
		/// IsTestContext lets a failed single-bean lookup fall back to Mocks.GetMock instead of
		/// throwing. IsDebug turns on per-field injection logging and the context dump on lookup
		/// failures even outside debug builds.
		/// </summary>
		[Space (10f)]
		public bool IsTestContext;
		public bool IsDebug;

		/// <summary>
		/// Live pooled objects across all pools; incremented on spawn, decremented on return.
		/// </summary>
		private int itemInUseCount;

		/// <summary>
		/// Idle instances per pool name. GetFromPool takes from the end of the list and ReturnBean
		/// appends, so the most recently added object is reused first.
		/// </summary>
		private IDictionary<string, List<GameObject>> storage = new Dictionary<string, List<GameObject>>();
		/// <summary>
		/// Every spawned object not yet returned, mapped to its pool name. Most public methods
		/// check membership here to decide whether an object is live.
		/// </summary>
		private IDictionary<GameObject, string> itemsInUse = new Dictionary<GameObject, string>();
		/// <summary>
		/// Pool configurations keyed by prefab name, so two prefabs with the same name share one
		/// key.
		/// </summary>
		private IDictionary<string, PoolConfig> poolConfigsByName = new Dictionary<string, PoolConfig>();

		/// <summary>
		/// Callbacks per live object, run by ReturnBean after PreReturned and after slave objects
		/// are returned, but before the object is deactivated.
		/// </summary>
		private ContextEventProcessor beforReturnEventProcessor = new ContextEventProcessor();

		/// <summary>
		/// Each bean of a live pooled object mapped to that object. Singleton beans are never
		/// entered, so GetOwnGameObject returns null for them and lookups then start from the
		/// singleton context.
		/// </summary>
		private IDictionary<IBean, GameObject> prototypeBeansToOwnGameObject = new Dictionary<IBean, GameObject>();
		/// <summary>
		/// Per spawned object, its beans keyed by every bean type they expose. A new map is created
		/// on each spawn, which ReturnBeanEnumerator relies on to tell a respawned object from the
		/// one it was asked to return.
		/// </summary>
		private IDictionary<GameObject, MultiMap<Type, IBean>> gameObjectToLocalContexts = new Dictionary<GameObject, MultiMap<Type, IBean>>();
		/// <summary>
		/// Master/slave links between live pooled objects. A slave is returned whenever its master
		/// is returned, and lookups from a slave continue into its master's context.
		/// </summary>
		private IDictionary<GameObject, LinkedList<GameObject>> masterToChild = new Dictionary<GameObject, LinkedList<GameObject>>();
		private IDictionary<GameObject, GameObject> childToMaster = new Dictionary<GameObject, GameObject>();

		/// <summary>
		/// Bean type to the pool configs whose prefab contains a bean of that type; used to pick a
		/// prefab from T alone and to validate FarBean requests.
		/// </summary>
		private MultiMap<Type, PoolConfig> beanToPoolConfig = new MultiMap<Type, PoolConfig>();
		/// <summary>
		/// Singleton beans keyed by each bean type they expose; also the context
		/// GetBeanLocalContext returns for a null game object.
		/// </summary>
		private MultiMap<Type, IBean> singletonContext = new MultiMap<Type, IBean>();
		/// <summary>
		/// Distinct singleton beans, so each is injected and post-resolved once even though it
		/// appears under several keys.
		/// </summary>
		private HashSet<IBean> singletonBeans = new HashSet<IBean>();
		/// <summary>
		/// Optional shared context, set once through SetGlobalContext and searched after the
		/// singleton context.
		/// </summary>
		private MultiMap<Type, IBean> globalContext = new MultiMap<Type, IBean>();

		/// <summary>
		/// Returns the live singleton map itself, so changes through it affect later lookups.
		/// </summary>
		public MultiMap<Type, IBean> SingletonContext {
			get {
				return singletonContext;
			}
		}
		/// <summary>
		/// If lossingBean is a singleton its own object is null and AddBeforeReturnEvent registers
		/// nothing.
		/// </summary>
		public void MakeBeanKnowALoss<T>(T bean, IBean lossingBean) where T : IBean, IKnowALoss {
			MakeBeanKnowALoss (bean, GetOwnGameObject (lossingBean), lossingBean);
		}

		/// <summary>
		/// Arranges for bean.KnowALoss to be called when lossingObject is returned to its pool;
		/// registration succeeds only while lossingObject is live.
		/// </summary>
		public void MakeBeanKnowALoss<T>(T bean, GameObject lossingObject, IBean lossingBean = null) where T : IBean, IKnowALoss {
			var beanOwnGameObject = GetOwnGameObject (bean);
			AddBeforeReturnEvent (lossingObject, (returningObject, returningBean) => {
				// The callback may run long after registration, so it fires only if the listening
				// bean is a singleton (no own object) or its object is still live; a listener
				// already back in its pool is skipped.
				if (beanOwnGameObject == null || itemsInUse.ContainsKey (beanOwnGameObject)) {
					bean.KnowALoss (returningObject, returningBean);
				}
			}, lossingBean);
		}
		/// <summary>
		/// Gets the closest to root master's bean if <see cref="closestMasterBean"/> is null.
		/// Otherwise the farest bean that <see cref="closestMasterBean"/> handles 
		/// </summary>
		/// <returns>The far bean.</returns>
		/// <param name="closestMasterBean">Closest master bean that bounds farest bean.</param>
		/// <typeparam name="T">The desirable type that bean should be assignable from</typeparam>
		public T FarBean<T>(IBean closestMasterBean = null) where T : IBean {
			T resBean = default(T);
			// FindFarBeans stops at the first match, so the result is the first bean of type T met
			// while enumerating live objects, or default(T) when none lies within the master's
			// subtree.
			FindFarBeans<T> (
				bean => {
					resBean = bean;
				}, 
				closestMasterBean);
			return resBean;
		}
		/// <summary>
		/// Gets the closest to root masters' beans if <see cref="closestMasterBean"/> is null.
		/// Otherwise the beans that <see cref="closestMasterBean"/> handles 
		/// </summary>
		/// <returns>Beans.</returns>
		/// <param name="closestMasterBean">Closest master bean that bounds farest beans.</param>
		/// <typeparam name="T">The desirable type that beans should be assignable from</typeparam>
		public ICollection<T> FarBeans<T>(IBean closestMasterBean = null) where T : IBean {
			ICollection<T> resBeans = new List<T> ();
			// With singleResult false, every matching bean from every live object in the master's
			// subtree is collected.
			FindFarBeans<T> (
				bean => {
					resBeans.Add (bean);
				}, 
				closestMasterBean,
				false);

			return resBeans;
		}

		/// <summary>
		/// Starts from the context of the bean's pooled object; for a singleton or unknown bean the
		/// search starts at the singleton context.
		/// </summary>
		public T GetBean<T> (IBean contextBean) where T : IBean {
			return GetBean<T> (GetOwnGameObject (contextBean));
		}

		/// <summary>
		/// Throws NoSuchBeanException when nothing matches, unless a test context supplies a mock.
		/// </summary>
		public T GetBean<T>(GameObject ownBeanGameObject = null) where T : IBean{
			return (T) GetBean (typeof(T), ownBeanGameObject);
		}

		public ICollection<T> GetBeans<T> (IBean contextBean) where T : IBean {
			GameObject ownGameObject = GetOwnGameObject (contextBean);
			return GetBeans<T> (ownGameObject);
		}

		public ICollection<T> GetBeans<T>(GameObject ownBeanGameObject = null) where T : IBean{
			return GetBeans<T> (typeof(T), ownBeanGameObject);
		}

		/// <summary>
		/// Returns null for null, for singleton beans and for beans whose object has been returned,
		/// since only beans of live pooled objects are in the map.
		/// </summary>
		public GameObject GetOwnGameObject(IBean contextBean) {
			GameObject result = null;
			if(contextBean != null) {
				prototypeBeansToOwnGameObject.TryGetValue (contextBean, out result);
			}
			return result;
		}

		public T CreatePrototype<T> (IBean masterBean, Transform parent = null) where T : IBean {
			return CreatePrototype<T> (Vector3.zero, Quaternion.identity, masterBean, parent);
		}

		/// <summary>
		/// The master bean's pooled object becomes the new instance's master; a singleton master
		/// yields null, so the instance gets no master.
		/// </summary>
		public T CreatePrototype<T> (Vector3 position, Quaternion rotation, IBean masterBean, Transform parent = null) where T : IBean {
			GameObject masterGameObject = GetOwnGameObject (masterBean);
			return CreatePrototype<T> (position, rotation, parent, masterGameObject, null);
		}

		public T CreatePrototype<T> (Transform parent = null, GameObject masterGameObject = null) where T : IBean {
			return CreatePrototype<T> (Vector3.zero, Quaternion.identity, parent, masterGameObject, null);
		}

		public T CreatePrototypeFromPrefab<T> (GameObject prefab, Transform parent, IBean masterBean) where T : IBean {
			GameObject masterGameObject = GetOwnGameObject (masterBean);
			return CreatePrototypeFromPrefab<T> (prefab, parent, masterGameObject);
		}

		/// <summary>
		/// Example of expected <see cref="prefab" /> structure (hierarchy | IBean):<br />
		/// ObjectHolderPrefab                       | ObjectHolder<br />
		/// |_ ObjectHolderChildPrefab1 (Optional)    | ObjectHolderChild<br />
		/// |_ ObjectHolderChildPrefab2 (Optional)    | ObjectHolderChild
		/// </summary>
		/// <param name="prefab">Prototype to spawn from the pool</param>
		/// <param name="parent">Transform parent where spawned item will be placed under</param>
		/// <param name="masterGameObject">Set this field to manage the lifecycle of the prefab like the master bean does</param>
		/// <typeparam name="T">The type of beans that contained inside prefab's gameObject</typeparam>
		public T CreatePrototypeFromPrefab<T> (GameObject prefab, Transform parent = null, GameObject masterGameObject = null) where T : IBean {
			return CreatePrototypeFromPrefab <T>(prefab, Vector3.zero, Quaternion.identity, parent, masterGameObject);
		}

		public T CreatePrototypeFromPrefab<T> (GameObject prefab, Vector3 position, Quaternion rotation, Transform parent, IBean masterBean = null) where T : IBean {
			GameObject masterGameObject = GetOwnGameObject (masterBean);
			return CreatePrototypeFromPrefab<T> (
				prefab, 
				position, 
				rotation, 
				parent, 
				masterGameObject);
		}

		/// <summary>
		/// Example of expected <see cref="prefab" /> structure (hierarchy | IBean):<br />
		/// ObjectHolderPrefab                       | ObjectHolder<br />
		/// |_ ObjectHolderChildPrefab1 (Optional)    | ObjectHolderChild<br />
		/// |_ ObjectHolderChildPrefab2 (Optional)    | ObjectHolderChild
		/// </summary>
		/// <param name="prefab">Prototype to spawn from the pool</param>
		/// <param name="position">Optional parameter indicates where spawned object will be placed</param>
		/// <param name="rotation">Optional parameter indicates how spawned object will be rotated</param>
		/// <param name="parent">Transform parent where spawned item will be placed under</param>
		/// <param name="masterGameObject">Set this field to manage the lifecycle of the prefab like the master bean does</param>
		/// <typeparam name="T">The type of beans that contained inside prefab's gameObject</typeparam>
		public T CreatePrototypeFromPrefab<T>(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null, GameObject masterGameObject = null) where T : IBean {
			PoolConfig poolConfig;
			// Pools are keyed by prefab name: the first call for a prefab creates and prefills its
			// pool, later calls reuse it.
			if (!poolConfigsByName.TryGetValue (prefab.name, out poolConfig)) {
				poolConfig = InitPoolingPrefab (prefab);
				InitCustomConfig (poolConfig);
			}
				
			return CreatePrototype<T> (position, rotation, parent,masterGameObject, poolConfig);
		}

		public T CreatePrototype<T> (
			Vector3 position, 
			Quaternion rotation, 
			Transform parent = null,
			GameObject masterGameObject = null, 
			PoolConfig poolConfig = null) where T : IBean {

			// Without an explicit pool the prefab is chosen by T, which works only for types some
			// registered prefab exposes.
			if (poolConfig == null) {
				if (!beanToPoolConfig.TryGetValue (typeof (T), out poolConfig)) {
					LogAdditionalInfo ();
					throw new NoSuchBeanException ("Cannot allocate prefab with provided IBean: " + typeof (T));
				}
				// When several prefabs expose T an error is logged and the spawn continues with
				// whichever config TryGetValue returned.
				if (beanToPoolConfig.ValuesCount (typeof (T)) > 1) {
					Debug.LogErrorFormat ("Injectro: Resolving duplicate prefabs for type: {0}", typeof(T));
				}
			}
				
			return GetFromPool<T> (poolConfig.Prefab.name, position, rotation, parent, masterGameObject);
		}

		public PoolConfig InitPoolingPrefab (Component prefab, int initialCount = 2) {
			return InitPoolingPrefab (prefab.gameObject, initialCount);
		}


		public PoolConfig InitPoolingPrefab (GameObject prefab, int initialCount = 2) {
			// Instantiated copies carry "(Clone)" in their name, so only prefab assets are
			// accepted; their names become pool names.
			if (prefab.name.Contains ("(Clone)")) {
				throw new InjectroException ("Prefab based objects are only allowed");
			}

			PoolConfig poolConfig = new PoolConfig {
				Prefab = prefab,
				InitialCount = initialCount
			};

			// Includes inactive children, because pooled prefabs are expected to be inactive.
			Component[] beanComponents = prefab.GetComponentsInChildren<Component> (true);

			foreach (Component beanComponent in beanComponents) {
				if (!(beanComponent is IBean))
					continue;

				// IBeanComponents records concrete component types to fetch from each instance;
				// BeanTypes records every type those components can be looked up by.
				poolConfig.IBeanComponents.Add (beanComponent.GetType ());

				foreach (Type beanType in GetBeanTypes ((IBean)beanComponent)) {
					beanToPoolConfig.Add (beanType, poolConfig);
					poolConfig.BeanTypes.Add (beanType);
				}
			}
			return poolConfig;
		}

		/// <summary>
		/// Returns false for a null bean, a singleton or a bean whose object is not live, so
		/// singletons cannot receive before-return events.
		/// </summary>
		public bool AddBeforeReturnEvent (IBean bean, ContextEventProcessor.ContextEvent contextEvent) {
			if (bean == null) {
				return false;
			}
			GameObject beanGameObject = GetOwnGameObject (bean);
			if (beanGameObject == null) {
				return false;
			}
			return AddBeforeReturnEvent (beanGameObject, contextEvent, bean);
		}

		public bool AddBeforeReturnEvent (GameObject ownGameObject, ContextEventProcessor.ContextEvent contextEvent, IBean bean = null) {
			if (ownGameObject == null) {
				return false;
			}

			// Only live objects accept events; a false result tells the caller nothing was
			// registered.
			if (itemsInUse.ContainsKey (ownGameObject)) {
				beforReturnEventProcessor.AddEvent (ownGameObject, contextEvent, bean);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the bean to the pool. 
		/// Pool is found by <see cref="poolName"/>.
		/// </summary>
		/// <param name="beanObject">Beans object.</param>
		public bool ReturnBean(GameObject beanObject) {
			// Returning an idle, singleton or unknown object does nothing and yields false, so a
			// second return of the same object is ignored.
			if (beanObject != null && itemsInUse.ContainsKey (beanObject)) {
				string beanPoolName = itemsInUse[beanObject];
				PoolConfig poolConfig = poolConfigsByName [beanPoolName];
				// Beans are gathered by the pool's recorded component types, inactive children
				// included, before any teardown so every later step works on the same set.
				LinkedList<IBean> beanComponents = new LinkedList<IBean> ();
				foreach (Type beanComponentType in poolConfig.IBeanComponents) {
					Component[] components = beanObject.GetComponentsInChildren (beanComponentType, true);
					if(components == null) {
						continue;
					}
					foreach (Component component in components) {
						IBean bean = component as IBean;
						beanComponents.AddLast (bean);
					}
				}

				// PreReturned runs first, while injected fields, master links and slaves are still
				// intact.
				foreach (IBean bean in beanComponents) {
					IPreReturned preReturnedBean = bean as IPreReturned;
					if (preReturnedBean != null) {
						preReturnedBean.PreReturned ();
					}
				}

				// Slaves go back before this object's own events run, so each slave's cleanup runs
				// while its master is still live.
				ReturnSlaveBeans(beanObject);

				// Before-return events run while the object is still active and its beans still
				// injected.
				beforReturnEventProcessor.InvokeEvents (beanObject);

				// Deactivating before clearing fields means OnDisable handlers still see injected
				// values.
				beanObject.SetActive(false);
				poolConfig.ItemsInUse -= 1;

				// Injected references are dropped so an idle pooled object holds no links to other
				// beans, and each bean stops mapping to an owner object.
				foreach (IBean bean in beanComponents) {
					ClearBeanFields (bean);
					prototypeBeansToOwnGameObject.Remove (bean);
				}

				// Removing the local context and in-use entry makes later lookups through this
				// object throw and makes a pending delayed return skip it.
				gameObjectToLocalContexts.Remove (beanObject);
				itemsInUse.Remove (beanObject);
				GameObject ownMasterObject;
				// Detaches this object from its own master's slave list; its own slave list was
				// already removed by ReturnSlaveBeans.
				if (childToMaster.TryGetValue (beanObject, out ownMasterObject)) {
					childToMaster.Remove (beanObject);
					LinkedList<GameObject> siblings;
					if (masterToChild.TryGetValue (ownMasterObject, out siblings)) {
						siblings.Remove (beanObject);
					}
				}
				storage [beanPoolName].Add (beanObject);

				RectTransform rectTransform = beanObject.transform as RectTransform;
				if (rectTransform != null) {
					//resolving hard to find DestroyOnLoad bug with option [worldPositionStays=true] hite me a little bit. 
					rectTransform.SetParent (poolConfig.Wrapper.transform, false);
				} else {
					// A plain Transform is reparented through the parent property, which keeps its
					// world position; the position is then reset in world space.
					beanObject.transform.parent = poolConfig.Wrapper.transform;
				}

				beanObject.transform.position = Vector3.zero;
				// The object is now available to GetFromPool of the same pool.
				itemInUseCount--;
				return true;
			}
			return false;
		}

		public PoolConfig GetConfig(GameObject prefab) {
			return GetConfig(prefab.name);
        }

		public PoolConfig GetConfig(string poolName)
		{
			// Returns null when no pool of that name exists.
			poolConfigsByName.TryGetValue(poolName, out PoolConfig result);
			return result;
		}

		public bool ReturnBean(IBean bean) {
			return ReturnBean (GetOwnGameObject (bean));
		}

		public bool ReturnBeanWithDelay(IBean bean, float timeDelay) {
			return ReturnBeanWithDelay (GetOwnGameObject (bean), timeDelay);
		}

		/// <summary>
		/// The delay starts only for live objects; the coroutine runs on this context, so it stops
		/// if the context is destroyed or its game object deactivated.
		/// </summary>
		public bool ReturnBeanWithDelay(GameObject o, float timeDelay) {
			if(o != null && itemsInUse.ContainsKey(o)) {
				StartCoroutine (ReturnBeanEnumerator (o, timeDelay));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Finds the prefab by the pool where <see cref="pooledObject"/> belongs to.  
		/// </summary>
		/// <returns>The <see cref="pooledObject"/> spawned from.</returns>
		/// <param name="pooledObject">Pooled object.</param>
		public GameObject PrefabOf(GameObject pooledObject) {
			// Only live pooled objects can be traced back; idle, singleton and unknown objects
			// give null.
			if(pooledObject != null && itemsInUse.ContainsKey(pooledObject)) {
				string beanPoolName = itemsInUse[pooledObject];
				PoolConfig beanPoolConfig = poolConfigsByName [beanPoolName];
				return beanPoolConfig.Prefab;
			}
			return null;
		}

		public bool IsTest() {
			return IsTestContext;
		}

		/// <summary>
		/// Builds a text dump in three parts: singletons by type, each live pooled object's local
		/// context by type, and the master tree of live objects.
		/// </summary>
		public StringBuilder DebugContext() {
			StringBuilder debugBuilder = new StringBuilder ();
			debugBuilder.Append ("Singltones: \n");
			foreach (Type type in singletonContext.Keys) {
				debugBuilder.Append ("\t").Append (type).Append (": \n");
				foreach (IBean bean in singletonContext.ValuesByKey(type)) {
					// Beans are cast to Component to print their instance id.
					debugBuilder.Append ("\t \t").AppendFormat ("{0} (id = {1}),", bean, ((Component)bean).GetInstanceID ());
					debugBuilder.Append ("\n");
				}
			}
			debugBuilder.Append ("Prototypes: \n");
			foreach (KeyValuePair<GameObject, MultiMap<Type, IBean>> kvp in gameObjectToLocalContexts) {
				debugBuilder.Append ("\t").AppendFormat ("{0} (id = {1}),", kvp.Key.name, kvp.Key.GetInstanceID ()).Append (": \n");
				foreach (Type type in kvp.Value.Keys) {
					debugBuilder.Append ("\t \t").Append (type).Append (": \n");
					foreach (IBean bean in kvp.Value.ValuesByKey(type)) {
						debugBuilder.Append ("\t \t \t").AppendFormat ("{0} (id = {1}),", bean, ((Component)bean).GetInstanceID ());
						debugBuilder.Append ("\n");
					}
				}
			}
			debugBuilder.Append ("Context tree: \n");
			// Tree roots are live objects with no master or whose master is no longer live;
			// DebugDependencyTree prints each root's slaves recursively, one tab deeper per level.
			foreach (GameObject masterGO in gameObjectToLocalContexts.Keys) {
				GameObject parentGO;
				bool doesntHaveParent = !childToMaster.TryGetValue (masterGO, out parentGO)
				                        || !gameObjectToLocalContexts.Keys.Contains (parentGO);
				if (doesntHaveParent) {
					DebugDependencyTree (debugBuilder, masterGO, 1);
				}
			}

			return debugBuilder;
		}

		/// <summary>
		/// Single creation point for both singleton prefabs and pool objects, so a subclass can
		/// change how objects are instantiated.
		/// </summary>
		protected virtual GameObject InstatiateGameObject(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent) {
			return GameObject.Instantiate (
				original: prefab, 
				position: position, 
				rotation: rotation,
				parent: parent);
		}

		/// <summary>
		/// Pools exist before singletons are injected and post-resolved, so a singleton's
		/// PostResolved can already spawn prototypes.
		/// </summary>
		protected void InitBeans() {
			InitPrototypeConfigs ();
			InitSingletons ();
		}

		/// <summary>
		/// Assignment is allowed only while the current global context is empty; assigning an empty
		/// map leaves it assignable again.
		/// </summary>
		protected void SetGlobalContext(MultiMap<Type, IBean> context) {
			if (globalContext.Count == 0) {
				globalContext = context;
			} else {
				throw new InjectroException ("GlobalContext is already set");
			}
		}

		/// <summary>
		/// Hook called for each scanned singleton root after its beans are registered; it does
		/// nothing here.
		/// </summary>
		protected virtual void ScannedSingletonDestroyOnLoad(GameObject sceneGameObject) {
			return;
		}

		private T GetFromPool<T> (string poolName, Vector3 position, Quaternion rotation, Transform parent = null, GameObject masterBeanGameObject = null) where T : IBean {

			// An unknown pool name throws; pools exist only after InitPoolingPrefab followed by
			// InitCustomConfig.
			if(!storage.ContainsKey(poolName)) {
				throw new InjectroException("No such pool named " + poolName);
			}
			IBean resultBean = null;
			List<GameObject> storageList = storage [poolName];
			PoolConfig beanPoolConfig = poolConfigsByName [poolName];

			// An empty pool grows to about twice the live count, capped at MaximumCount. With 2
			// live and a maximum of 100, resultingCount is min(100, max(1, 4)) = 4 and two objects
			// are created; with 0 live it is 1; with 60 live it is min(100, 120) = 100, so 40 are
			// created.
			if (storageList.Count == 0) {
				if(beanPoolConfig.ItemsInUse < beanPoolConfig.MaximumCount) {
					int resultingCount = Mathf.Min (
						beanPoolConfig.MaximumCount, 
						Mathf.Max (1, beanPoolConfig.ItemsInUse * 2));

					for (int i = 0; i < resultingCount - beanPoolConfig.ItemsInUse; i++) {
						GameObject go = InitObject (beanPoolConfig);
						storageList.Add (go);
					}
				} else {
					// At the cap the caller gets default(T), null for these reference types, and
					// only a warning is logged.
					Debug.LogWarning(string.Format("InjectroContext: context, named {0} exceed maximum object count {1}", poolName, beanPoolConfig.MaximumCount));
					return default (T);
				}
			}

			if (storageList.Count > 0) {
				// The last idle object is taken; it stays inactive until every bean is injected
				// and post-resolved.
				GameObject prototypeBeanObject = storageList [storageList.Count - 1];
				// worldPositionStays keeps the world transform, which is then overwritten with the
				// requested world position and rotation.
				prototypeBeanObject.transform.SetParent (parent, true);
				prototypeBeanObject.transform.position = position;
				prototypeBeanObject.transform.rotation = rotation;
				itemsInUse.Add (prototypeBeanObject, poolName);
				storageList.Remove (prototypeBeanObject);

				beanPoolConfig.ItemsInUse += 1;

				MultiMap<Type, IBean> localContext = new MultiMap<Type, IBean> ();
				gameObjectToLocalContexts.Add (prototypeBeanObject, localContext);

				// A master link makes this object return together with its master and lets its
				// beans resolve from the master's context.
				if (masterBeanGameObject != null) {
					LinkedList<GameObject> children;
					if (!masterToChild.TryGetValue (masterBeanGameObject, out children)) {
						children = new LinkedList<GameObject> ();
						masterToChild.Add (masterBeanGameObject, children);
					}
					children.AddLast (prototypeBeanObject);
					childToMaster.Add (prototypeBeanObject, masterBeanGameObject);
				}

				List<IBean> beans = new List<IBean> ();

				// Every component of the recorded types, inactive children included, is registered
				// under each pool bean type it is an instance of.
				foreach (Type beanComponentType in beanPoolConfig.IBeanComponents) {
					Component[] beanComponents = prototypeBeanObject.GetComponentsInChildren (beanComponentType, true);
					if(beanComponents == null) {
						continue;
					}

					foreach (Component beanC in beanComponents) {
						IBean bean = (IBean)beanC;
						beans.Add (bean);
						prototypeBeansToOwnGameObject.Add (bean, prototypeBeanObject);
						foreach (Type beanType in beanPoolConfig.BeanTypes) {
							if(!beanType.IsInstanceOfType(beanC)) {
								continue;
							}
							localContext.Add(beanType, bean);
							// The returned bean is the last one registered under exactly
							// typeof(T); if no pool bean type equals T, the result is null.
							if(beanType == typeof(T)) {
								resultBean = bean;
							}
						}
					}
				}

				// All beans are registered before any is injected, so beans on the same object can
				// inject each other, and all are injected before any PostResolved runs.
				foreach (IBean bean in beans) {
					InjectBeanFields (bean);
				}

				foreach (IBean bean in beans) {
					IPostResolved postResolvedBean = bean as IPostResolved;
					if (postResolvedBean != null) {
						postResolvedBean.PostResolved ();
					}
				}

				itemInUseCount++;
				// Activation comes last, so OnEnable, and Awake on first use, run after injection
				// and PostResolved.
				prototypeBeanObject.SetActive (true);

				return (T)resultBean;
			}

			throw new InjectroException("No such pool named " + poolName);
		}

		private void DebugDependencyTree(StringBuilder sb, GameObject indexObject, int deep) {
			int i;
			for (i = 0; i < deep; i++) {
				sb.Append ("\t");
			}
			sb.AppendFormat ("{0} (id = {1}),\n", indexObject.name, indexObject.GetInstanceID());

			LinkedList<GameObject> children;
			if (masterToChild.TryGetValue (indexObject, out children)) {
				foreach (GameObject childIndexObject in children) {
					DebugDependencyTree (sb, childIndexObject, deep + 1);
				}
			}
		}

		private void InitPrototypeConfigs() {
			// A duplicate prefab name makes the dictionary insert in InitCustomConfig throw.
			foreach (GameObject prefab in PrototypeBeanPrefabs) {
				PoolConfig config = InitPoolingPrefab (prefab);
				InitCustomConfig (config);
			}
		}

		private void InitSingletons() {
			List<GameObject> singletonBeanGameObjects = new List<GameObject> ();

			foreach (var prefab in SingletonBeanPrefabs) {

				GameObject singletonBean = InstatiateGameObject (
					prefab: prefab.gameObject,
					position: Vector3.zero,
					rotation: Quaternion.identity,
					parent: gameObject.transform);

				// The check is on the prefab: an active prefab's instance runs Awake and OnEnable
				// during Instantiate, before any injection.
				if (prefab.gameObject.activeSelf) {
					Debug.LogErrorFormat ("Prefab {0} .activeSelf should be set to false. Otherwise invokation order will be violated.", prefab.gameObject.name);
				}
				singletonBeanGameObjects.Add (singletonBean);
			}

			// The context registers itself, so beans can inject it by its class or any other type
			// GetBeanTypes reports for it.
			AddToSingletonContext (this);

			Scene contextScene = gameObject.scene;
			// Only root objects of the context's scene are scan candidates, and the context's own
			// object is excluded.
			List<GameObject> gameObjectsToScan = new List<GameObject> (contextScene.GetRootGameObjects ());
			gameObjectsToScan.Remove (gameObject);

			// Preset and instantiated singleton objects are registered unconditionally and removed
			// from the scan list so they are not registered twice.
			IEnumerable<GameObject> sceneGameObjects = SingletonBeanPresetObjects.Union (singletonBeanGameObjects);
			foreach (var go in sceneGameObjects) {
				gameObjectsToScan.Remove (go);
				if (go.gameObject.activeSelf) {
					Debug.LogErrorFormat ("Singleton's {0} .activeSelf should be set to false. Otherwise invokation order will be violated.", go.gameObject.name);
				}

				Component[] components = go.GetComponentsInChildren<Component> (true);
				foreach (Component component in components) {
					if (component is IBean) {
						AddToSingletonContext ((IBean) component);
					}
				}
			}
			IEnumerable<GameObject> scannedGameObjects = ScanForSingletons (gameObjectsToScan);
			sceneGameObjects = sceneGameObjects.Union (scannedGameObjects);

			// Injection starts only after all singletons are registered, so any singleton can
			// receive any other.
			foreach (var bean in singletonBeans) {
				InjectBeanFields (bean);
			}

			// PostResolved runs after every singleton is injected and before any singleton object
			// is activated, so OnEnable sees injected fields.
			PostResolve (singletonBeans);
			foreach (var go in sceneGameObjects) {
				go.SetActive (true);
			}
		}

		private void PostResolve(ICollection<IBean> beans) {
			// beansTypesMap holds the bean types per runtime type (the first bean of a runtime
			// type wins; the duplicate-key exception is swallowed); beanTypes is every type
			// offered by the whole set.
			Dictionary<Type, ICollection<Type>> beansTypesMap = new Dictionary<Type, ICollection<Type>> ();
			HashSet<Type> beanTypes = new HashSet<Type> ();
			beans.ToList ().ForEach (delegate(IBean bean) {
				ICollection<Type> currentBeanTypes = GetBeanTypes (bean);
				try {
					beansTypesMap.Add (bean.GetType (), currentBeanTypes);
				}catch(ArgumentException) { }

				currentBeanTypes.ToList ().ForEach (delegate(Type t) {
					beanTypes.Add(t);
				});
			});

			ICollection<IBean> resolvedBeans = new HashSet<IBean> ();
			Dictionary<IBean, HashSet<Type>> beansDependencies = new Dictionary<IBean, HashSet<Type>> ();
			Dictionary<IBean, HashSet<Type>> beansInjects = new Dictionary<IBean, HashSet<Type>> ();

			// Beans split three ways: ready at once (no PostResolved, runtime type present in the
			// global context, or no declared dependencies and no [Inject] fields), waiting on
			// types from PostResolveDependency attributes, or waiting on their [Inject] field
			// types. Only types some bean in this set offers are kept, so a dependency supplied
			// elsewhere never blocks.
			beans.ToList ().ForEach (delegate(IBean bean) {
				if (!(bean is IPostResolved) || globalContext.ContainsKey (bean.GetType())) {
					resolvedBeans.Add (bean);
				} else {
					IPostResolved postResolved = bean as IPostResolved;
					HashSet<Type> dependencies = GetDependencies(postResolved);
		
					if(dependencies == null) {
						// Collection and array field types are not bean types, so after the
						// intersection only single-bean fields can hold a bean back.
						HashSet<Type> unresolvedDependencies = new HashSet<Type> (GetFieldsWithAttribute (postResolved.GetType(), IocFieldsFlags, typeof (InjectAttribute)).ToList ()
							.ConvertAll<Type>( fieldInfo => fieldInfo.FieldType ));
						if(unresolvedDependencies.Count == 0) {
							resolvedBeans.Add (postResolved);
						} else {
							beansInjects.Add (postResolved, new HashSet<Type>(unresolvedDependencies.Intersect(beanTypes)));
						}
					} else {
						beansDependencies.Add (postResolved, new HashSet<Type>(dependencies.Intersect(beanTypes)));
					}

				}
			});

			// Beans ready up front get PostResolved first; those without the interface are kept
			// only to release the types they offer.
			IEnumerable<IPostResolved> postResolvedBeans = resolvedBeans.OfType<IPostResolved>();
			postResolvedBeans.ToList().ForEach((bean) => bean.PostResolved());

			// Each round removes resolved beans from both waiting maps and strikes their types
			// from every waiting set, then promotes beans whose set became empty and calls their
			// PostResolved. Example: A depends on IB, B offers IB and waits on nothing; B is
			// called first, the first round empties A's set and A is called, and the next round
			// finds nothing new.
			while (resolvedBeans.Count != 0) {
					
				resolvedBeans.ToList ().ForEach (delegate(IBean bean) {
					ICollection<Type> types;
					if (!beansTypesMap.TryGetValue (bean.GetType (), out types)) {
						throw new InjectroException ("Should not happened.");
					}

					beansDependencies.Remove (bean);
					beansDependencies.ToList ().ForEach (delegate(KeyValuePair<IBean, HashSet<Type>> item) {
						HashSet<Type> value = item.Value;
						value.RemoveWhere (delegate(Type itemValue) {
							return types.Contains (itemValue);
						});
					});
					
					beansInjects.Remove (bean);
					beansInjects.ToList ().ForEach (delegate(KeyValuePair<IBean, HashSet<Type>> item) {
						HashSet<Type> value = item.Value;
						value.RemoveWhere (delegate(Type itemValue) {
							return types.Contains (itemValue);
						});
					});
			
				});

				// Promoted beans stay in the waiting maps until the next round removes them, which
				// is also when their types are released.
				resolvedBeans.Clear ();
				beansDependencies.Keys.Union (beansInjects.Keys).ToList ().ForEach (delegate(IBean bean) {
					HashSet<Type> dependencies;
					HashSet<Type> injects;
					if (beansDependencies.TryGetValue (bean, out dependencies)) {
						if (dependencies == null || dependencies.Count == 0) {
							resolvedBeans.Add (bean);
						}
					} else if (beansInjects.TryGetValue (bean, out injects)) {
						if (injects.Count == 0) {
							resolvedBeans.Add (bean);
						}
					}
				});

				resolvedBeans.ToList ().ForEach (delegate(IBean bean) {
					(bean as IPostResolved).PostResolved ();
				});
			}

			// Beans still waiting on declared dependencies wait on each other, which is fatal;
			// beans waiting only on injected types are merely reported and never get PostResolved.
			if (beansDependencies.Count != 0) {
				throw new InjectroException (String.Format ("Can not post resolve beans: [{0}].\n"
				+ "Dependencies loop found.", string.Join (",", beansDependencies.Select (i => i.Key.ToString ()).ToArray ())));
			}

			if (beansInjects.Count != 0) {
				Debug.LogWarning (String.Format ("Can not post resolve beans: [{0}].\n"
				+ "Injects loop found.", string.Join (",", beansInjects.Select (i => i.Key.ToString ()).ToArray ())));
			}
		}

		private ICollection<FieldInfo> GetFieldsWithAttribute (Type type, BindingFlags flags, Type attribute) {
			// A field matches when the attribute sits directly on it (inherit is false).
			return type.GetFields (flags).Where (delegate(FieldInfo fieldInfo) {
				return attribute.IsInstanceOfType (Attribute.GetCustomAttribute (fieldInfo, attribute, false));
			}).ToList ();
		}

		public T CastExamp1<T>(object input) {
			return (T)input;
		}

		/// <summary>
		/// Unions the types listed by every PostResolveDependency attribute on the runtime type and
		/// its bases. Returns null when none lists any, which PostResolve reads as falling back to
		/// [Inject] field types; an attribute with an empty list gives an empty set instead.
		/// </summary>
		private HashSet<Type> GetDependencies(IBean bean) {
			if (!(bean is IPostResolved)) {
				return null;
			}
			HashSet<Type> types = null;
			bean.GetType ().GetCustomAttributes (typeof (PostResolveDependencyAttribute), true).ToList ().ForEach (delegate(object dependency) {
				PostResolveDependencyAttribute currentDependency = dependency as PostResolveDependencyAttribute;
				if (currentDependency == null || currentDependency.Dependencies == null) {
					return;
				}
				if (types == null) {
					types = new HashSet<Type> ();
				}
				currentDependency.Dependencies.ToList ().ForEach (delegate(Type depType) {
					types.Add (depType);
				});

			});
			return types;
		}	

		private List<GameObject> ScanForSingletons(List<GameObject> gameObjectsToScan) {
			List<GameObject> unprocessed = new List<GameObject> ();
			foreach(var gameObjectToScan in gameObjectsToScan) {
				var gameObjectComponents = gameObjectToScan.GetComponents<Component> ();
				var isSingleton = false;
				// A root qualifies when any component on the root itself has a type marked
				// [Singleton] directly; a null entry, such as a missing script, throws.
				foreach (var item in gameObjectComponents) {
					if(item == null) {
						throw new MissingComponentException(String.Format("GameObject ({0}) have some missing components", gameObjectToScan));
					}
					SingletonAttribute singletonAnnotation = (SingletonAttribute)Attribute.GetCustomAttribute (item.GetType(), typeof (SingletonAttribute), false);
					if (singletonAnnotation != null) {
						isSingleton = true;
						break;
					}
				}

				if(isSingleton) {
					unprocessed.Add (gameObjectToScan);
					// Inactive children are not included here; beans already registered through
					// preset objects are skipped.
					var components = gameObjectToScan.GetComponentsInChildren<Component> ();
					foreach (var component in components) {
						if (typeof(IBean).IsAssignableFrom (component.GetType ()) && !singletonBeans.Contains((IBean)component))
							AddToSingletonContext ((IBean)component);
					}
					ScannedSingletonDestroyOnLoad (gameObjectToScan);
				}
			}
			// The qualifying roots are returned so InitSingletons activates them with the rest.
			return unprocessed;
		}

		/// <summary>
		/// Collects all interfaces of the runtime type plus the type and its base classes up to the
		/// first ignored or non-bean class, then keeps only non-ignored bean types. For Foo : Bar,
		/// IFoo, where Bar is a MonoBehaviour implementing IBean and IFoo extends IBean, the walk
		/// adds Foo and Bar and stops at MonoBehaviour; the filter drops IBean, leaving IFoo, Foo
		/// and Bar.
		/// </summary>
		private ICollection<Type> GetBeanTypes(IBean bean) {
			Type beanType = bean.GetType ();
			List<Type> implementedTypes = new List<Type> (beanType.GetInterfaces ());
            while (beanType != null
                   && !IgnoredTypes.Contains(beanType) 
			       &&    typeof (IBean).IsAssignableFrom(beanType)) {

                implementedTypes.Add(beanType);
                beanType = beanType.BaseType;
            }
            return implementedTypes.Where(type => !IgnoredTypes.Contains(type) 
			                              && 		typeof (IBean).IsAssignableFrom(type)).ToList();
		}

		/// <summary>
		/// A bean offering several types is added under each key.
		/// </summary>
		private void AddToSingletonContext(IBean bean) {
			foreach (var type in GetBeanTypes (bean)) {
				singletonContext.Add (type, bean);
				singletonBeans.Add (bean);
			}
		}

		private void InjectBeanFields(IBean bean) {
			Type beanRuntimeType = bean.GetType ();
			// The first pass uses the runtime type's [Inject] fields; each later pass uses the
			// non-public fields of the next base class, bringing in private fields the first
			// lookup cannot see. The walk ends at the first base that is not a bean type.
			ICollection<FieldInfo> injections = GetFieldsWithAttribute (beanRuntimeType, IocFieldsFlags, typeof (InjectAttribute));

			while (beanRuntimeType != null && typeof (IBean).IsAssignableFrom (beanRuntimeType)) {
				foreach (FieldInfo info in injections) {
					InjectAttribute attribute = (InjectAttribute) Attribute.GetCustomAttribute (info, typeof (InjectAttribute), false);
					if (attribute != null) {
						Type fieldType = info.FieldType;

						object fieldToInject;

						// ICollection<X> and IList<X> fields receive the list built by the generic
						// GetBeans(IBean) overload, invoked through reflection because X is known
						// only at run time.
						if (fieldType.IsGenericType && (
							    fieldType.GetGenericTypeDefinition () == typeof(ICollection<>)
							    || fieldType.GetGenericTypeDefinition () == typeof(IList<>)
							    
							    )) {
							Type genericTypeArgument = fieldType.GetGenericArguments () [0];
							if (IsDebug)
								Debug.LogFormat ("Processing bean = {0}, [Inject]ing = {1}", bean, genericTypeArgument);
							MethodInfo getBeansMethod = typeof (BaseInjectroContext).GetMethod ("GetBeans", new Type [] { typeof (IBean) });
							MethodInfo genericGetBeansMethod = getBeansMethod.MakeGenericMethod(genericTypeArgument);
							fieldToInject = genericGetBeansMethod.Invoke (this, new object [] { bean });
						} else if (fieldType.IsArray) {
							if (IsDebug)
								Debug.LogFormat ("Processing bean = {0}, [Inject]ing = {1}", bean, fieldType.GetElementType ());
							// Arrays are filled in the order GetBeans returns: own context,
							// masters, singletons, global context, mocks.
							ICollection<IBean> resultBeans = GetBeans (fieldType.GetElementType (), bean);
							Array resultArray = Array.CreateInstance (fieldType.GetElementType (), resultBeans.Count);
							int i = 0;
							foreach(IBean resultBean in resultBeans) {
								resultArray.SetValue (resultBean, i++);
							}
							fieldToInject = resultArray;
						} else {
							if (IsDebug)
								Debug.LogFormat ("Processing bean = {0}, [Inject]ing = {1}", bean, fieldType);

							// A single field resolves through the same chain and throws
							// NoSuchBeanException when nothing is found outside a test context.
							fieldToInject = GetBean (fieldType, bean);
						}
						info.SetValue (bean, fieldToInject);
					}
				}
				beanRuntimeType = beanRuntimeType.BaseType;
				if(beanRuntimeType != null) {
					injections = beanRuntimeType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
				}
			}
		}

		private void ClearBeanFields(IBean bean) {
			// Resets to null every [Inject] field the runtime type's lookup returns when the bean
			// goes back to its pool; private fields declared in base classes are not in that
			// lookup.
			GetFieldsWithAttribute (bean.GetType (), IocFieldsFlags, typeof (InjectAttribute)).ToList ().ForEach (delegate(FieldInfo fieldInfo) {
				fieldInfo.SetValue (bean, null);
			});
		}

		private void InitCustomConfig (PoolConfig config) {
			string poolName = config.Prefab.name;
			// The wrapper object under this context holds idle instances; storage.Add runs before
			// the config is registered, so a duplicate pool name throws there.
			GameObject poolWrapper = new GameObject (poolName + "_Pool");
			config.Wrapper = poolWrapper;
			poolWrapper.transform.SetParent (this.transform, false);
			poolWrapper.transform.position = Vector3.zero;

			List<GameObject> storageItem = new List<GameObject>(config.InitialCount);
			storage.Add (poolName, storageItem);

			for (int i = 0; i < config.InitialCount; i++) {
				GameObject go = InitObject (config);
				storageItem.Add (go);
			}
			poolConfigsByName.Add (poolName, config);
		}

		private GameObject InitObject(PoolConfig config) {
			GameObject go = InstatiateGameObject (config.Prefab, Vector3.zero, Quaternion.identity, config.Wrapper.transform);

			// An active prefab's copy has already run Awake and OnEnable during Instantiate; it is
			// deactivated afterwards so it at least waits inactive in the pool.
			if (config.Prefab.activeSelf) {
				Debug.LogErrorFormat ("Prefab {0} .activeSelf should be set to false. Otherwise invokation order will be violated.", config.Prefab.name);
				go.SetActive (false);
			}
			return go;
		}

		private void FindFarBeans<T>(Action<T> action, IBean closestMasterBean = null, bool singleResult = true) where T: IBean {
			// Only types exposed by some pool are accepted, so types offered only by singletons
			// throw.
			if (!beanToPoolConfig.ContainsKey (typeof(T))) {
				throw new NoSuchBeanException ("Cannot find related pool config to bean type: " + typeof (T));
			}
			
			GameObject masterObject = GetOwnGameObject (closestMasterBean);
			foreach (var kvp in itemsInUse) {
				GameObject indexObject = kvp.Key;
				// Each live object's master chain is climbed until it reaches the master's object
				// or ends; the object counts as inside when it is the master's object or any
				// descendant.
				while (closestMasterBean != null && indexObject != null && indexObject != masterObject) {
					childToMaster.TryGetValue (indexObject, out indexObject);
				}
				if (closestMasterBean != null && indexObject != masterObject) {
					continue;
				}
				// Only the object's own local context is read, not its masters' or the singleton
				// context.
				MultiMap<Type, IBean> localContext = GetBeanLocalContext(kvp.Key);
				ICollection<T> beans = localContext.ValuesByKey<T>(typeof(T));
				foreach(T bean in beans) {
					action.Invoke (bean);
					if (singleResult)
						return;
				}
			}
		}

		private object GetBean(Type type, IBean contextBean = null) {
			// Maps the bean to its pooled object, null for singletons, and searches from there.
			GameObject gameObject = GetOwnGameObject(contextBean);
			return GetBean(type, gameObject);
		}
		private ICollection<IBean> GetBeans(Type type, IBean contextBean = null) {
			GameObject gameObject = GetOwnGameObject(contextBean);
			return GetBeans<IBean> (type, gameObject);
		}

		/// <summary>
		/// Gets the object from the local context that belongs to the same poolconfig as contextBean.
		/// If object is not found there, checks the global context.
		/// </summary>
		private object GetBean(Type type, GameObject ownBeanGameObject = null) {
			GameObject indexObject = ownBeanGameObject;
			IBean result;
			if (GetBeanLocalContext(indexObject).TryGetValue (type, out result)) {
				return result;
			}
			// Each step replaces indexObject with its master; with no master, TryGetValue sets it
			// to null and GetBeanLocalContext(null) yields the singleton context, so singletons
			// are the last stop before the global context.
			while(indexObject != null) {

				childToMaster.TryGetValue (indexObject, out indexObject);

				if (GetBeanLocalContext(indexObject).TryGetValue (type, out result)) {
					return result;
				}
			} 

			// The global context comes next and, in a test context, mocks last.
			if(globalContext != null && globalContext.Count > 0 && globalContext.TryGetValue(type, out result)) {
				return result;
			} else if(ResolveFromMocks (type, out result)) {
				return result;
			}

			LogAdditionalInfo ();
			throw new NoSuchBeanException ("Couldn't resolve bean by type: " + type);
		}

		private bool ResolveFromMocks(Type type, out IBean bean) {
			// Outside a test context failure is reported so the caller throws; in a test context
			// success is reported with whatever Mocks.GetMock returns for the type.
			if (!IsTestContext) {
				bean = null;
				return false;
			}

			Debug.LogWarningFormat ("Context ({0}) working in test mode", this);
			Debug.LogFormat ("No such bean ({0}) in context, trying to resolve from mocks", type);
			bean = Mocks.GetMock (type);
			return true;
		}

		private ICollection<T> GetBeans<T>(Type type, GameObject ownBeanGameObject = null) where T : IBean {
			// Unlike GetBean, this gathers matches from every level instead of stopping at the
			// first: own context, each master, the singleton context reached when the chain ends,
			// the global context, then mocks.
			List<T> resultList = new List<T> ();
			GameObject indexObject = ownBeanGameObject;

			ICollection<T> localBeans = GetBeanLocalContext(ownBeanGameObject).ValuesByKey<T>(type);
			resultList.AddRange(localBeans);

			while(indexObject != null) {
				childToMaster.TryGetValue (indexObject, out indexObject);
				localBeans = GetBeanLocalContext(indexObject).ValuesByKey<T>(type);
				resultList.AddRange (localBeans);
			}

			if (globalContext.Count > 0) {
				localBeans = globalContext.ValuesByKey<T>(type);
				resultList.AddRange (localBeans);
			}

			AppendMocks (type, resultList);

			return resultList;
		}

		private void AppendMocks<T>(Type type, ICollection<T> resultBeans) where T : IBean {
			// Mocks are appended in any debug build, independent of IsTestContext.
			if (Debug.isDebugBuild) {
				ICollection<T> mocksBeans = Mocks.GetMocksByKey<T> (type);
				foreach (T bean in mocksBeans) {
					resultBeans.Add (bean);
				}
			}
		}

		private MultiMap<Type, IBean> GetBeanLocalContext(GameObject ownBeanGameObject = null) {
			// A null object means the singleton context; a non-null object without a local context
			// (idle, returned or not pooled) throws after logging a dump.
			if (ownBeanGameObject != null) {
				MultiMap<Type, IBean> localContext;
				gameObjectToLocalContexts.TryGetValue (ownBeanGameObject, out localContext);
				if (localContext != null)
					return localContext;
			} else {
				return singletonContext;
			}
			LogAdditionalInfo ();
			throw new InjectroException ("No such context for gameObject: " + ownBeanGameObject);
		}

		private void ReturnSlaveBeans(GameObject o) {
			LinkedList<GameObject> indexObjectList;
			if (masterToChild.TryGetValue (o, out indexObjectList)) {
				// Iterates a copy because ReturnBean of each slave removes it from this same list.
				foreach (var item in indexObjectList.ToList ()) {
					ReturnBean (item);
					childToMaster.Remove (item);
				}
				masterToChild.Remove (o);
			}
		}

		private IEnumerator ReturnBeanEnumerator(GameObject o, float timeDelay) {
			MultiMap<Type, IBean> requestedContext;
			// The context map is captured before waiting; the return happens only if the object
			// still has that same map, so an object returned and respawned during the delay is
			// left alone and one already returned is not returned again.
			gameObjectToLocalContexts.TryGetValue (o, out requestedContext);
			yield return new WaitForSeconds (timeDelay);
			MultiMap<Type, IBean> currentContext;
			if (gameObjectToLocalContexts.TryGetValue (o, out currentContext) && currentContext == requestedContext) {
				ReturnBean (o);
			}
		}

		private void LogAdditionalInfo() {
			// The dump is built only when IsDebug is set or in a debug build, since it walks every
			// context.
			if (!IsDebug && !Debug.isDebugBuild) {
				return;
			}
			Debug.LogWarning (DebugContext ());
		}

		/// <summary>
		/// Init setup for pool inside custom context's game object
		/// </summary>
		[Serializable]
		public class PoolConfig {
			/// <summary>
			/// Its name is the pool name and the key in the pool dictionaries.
			/// </summary>
			public GameObject Prefab;
			public int InitialCount = 2;
			/// <summary>
			/// Upper bound on live instances; GetFromPool returns default once it is reached.
			/// </summary>
			public int MaximumCount = 100;

			/// <summary>
			/// Parent object for idle instances, created by InitCustomConfig.
			/// </summary>
			private GameObject wrapper;
			/// <summary>
			/// Live instances of this pool, kept by GetFromPool and ReturnBean.
			/// </summary>
			private int itemsInUse;

			/// <summary>
			/// Concrete IBean component types found in the prefab, used to fetch beans from each
			/// instance.
			/// </summary>
			public HashSet<Type> IBeanComponents = new HashSet<Type> ();
			/// <summary>
			/// All bean types those components expose, with repeats when several components share a
			/// type.
			/// </summary>
			public List<Type> BeanTypes = new List<Type>();

			public GameObject Wrapper {
				get { return wrapper; }
				set { wrapper = value; }
			}

			public int ItemsInUse {
				get { return itemsInUse; }
				set { itemsInUse = value; }
			}
		}
	}
}
